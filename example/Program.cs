// The host's part: starts the Forms stand-in and the device's speech, creates the App and
// shows it on the text screen, which takes a command a line until standard input ends.
using System;
using System.Threading;
using Stubs;
using Theatre;
using Xamarin.Forms;

FormsStandIn.Init ();
DependencyService.Register<ITextToSpeech, EspeakTextToSpeech> ();
var screen = new TextScreen (new App ());
Console.WriteLine (screen.Render ());
string command;
while ((command = Console.ReadLine ()) != null) {
    try {
        screen.Do (command.Trim ());
    } catch (Exception e) {
        Console.WriteLine ("? " + e.Message);
    }
    // Gives an answer from the script server time to arrive before the page is printed.
    Thread.Sleep (300);
    Console.WriteLine (screen.Render ());
}

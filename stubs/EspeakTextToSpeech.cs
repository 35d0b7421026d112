// Stand-in for the device's speech: espeak-ng speaks the text into speech.wav in the current folder.
using System;
using System.Diagnostics;
using System.Globalization;
using Theatre;

namespace Stubs
{
    public class EspeakTextToSpeech : ITextToSpeech {
        public void Speak (string text, string language, float speed, float pitch, string voiceName) {
            var espeak = new ProcessStartInfo ("espeak-ng");
            var voice = voiceName != "" ? voiceName : language;
            if (voice != "") {
                espeak.ArgumentList.Add ("-v");
                espeak.ArgumentList.Add (voice);
            }
            foreach (var arg in new [] { "-s", ((int)(175 * speed)).ToString (CultureInfo.InvariantCulture),
                "-p", ((int)(50 * pitch)).ToString (CultureInfo.InvariantCulture), "-w", "speech.wav", text }) {
                espeak.ArgumentList.Add (arg);
            }
            // Blocks until espeak-ng has written speech.wav; nothing is played aloud, unlike
            // speech on a device.
            Process.Start (espeak).WaitForExit ();
            Console.WriteLine ("speech.wav");
        }
    }
}

/*
 * Drives the whole app through TextScreen commands and checks the rendered page text, with the
 * Recorder standing in for the device's speech. xUnit builds a new instance for each test, so
 * every test gets a fresh AppData whose ScriptFolder is its own empty temporary folder. A test
 * first writes script files, then calls Do, which creates the App only at that point so the files
 * are already in place. The expiration tests start a one-request server with Serve before the tap
 * and poll with WaitFor, because the check answers asynchronously.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Stubs;
using Xamarin.Forms;
using Xunit;

namespace Theatre.Tests
{
    // One class, so that no two tests share AppData at once.
    public class TheatreTests {
        string folder = Directory.CreateTempSubdirectory ().FullName;
        /// <summary>
        /// Keeps only the last Speak's language, speed, pitch and voice name, joined by "|"; the
        /// text is dropped, and speed 1 is written as "1".
        /// </summary>
        Recorder voice = new Recorder ();
        /// <summary>
        /// Stays null until the first Do, so the App, whose constructor loads the current script,
        /// is created only after the test has written its files.
        /// </summary>
        TextScreen screen;

        class Recorder : ITextToSpeech {
            public string Said;
            public void Speak (string text, string language, float speed, float pitch, string voiceName) {
                Said = string.Join ("|", language, speed, pitch, voiceName);
            }
        }

        /// <summary>
        /// Runs before each test, and replacing the static Instance resets the current script to
        /// the sample and ServerUrl to its default.
        /// </summary>
        public TheatreTests () {
            FormsStandIn.Init ();
            DependencyService.RegisterSingleton<ITextToSpeech> (voice);
            AppData.Instance = new AppData { ScriptFolder = folder };
        }

        /// <summary>
        /// With no commands, this only creates the app and renders its first page.
        /// </summary>
        string Do (params string [] commands) {
            screen = screen ?? new TextScreen (new App ());
            foreach (var command in commands) {
                screen.Do (command);
            }
            return screen.Render ();
        }

        /// <summary>
        /// Polls up to 100 times, 50 ms apart, about 5 seconds in all; if done never holds it still
        /// returns the last render and leaves the failure to the assert. Each poll renders, which
        /// also calls Show, so a page change is taken up.
        /// </summary>
        string WaitFor (Func<string, bool> done) {
            for (int i = 0; i < 100 && !done (screen.Render ()); i++) {
                Thread.Sleep (50);
            }
            return screen.Render ();
        }

        /// <summary>
        /// Writes &lt;id&gt;.json in the shape loadScript reads: roles HAMLET and HORATIO, and one
        /// HAMLET line of six words. The default expiration, 2000-01-01, is already past.
        /// </summary>
        void WriteScript (string name, string updated = "2016-04-23", string expiration = "2000-01-01", string text = "To be, or not to be", string id = "123-4567") {
            File.WriteAllText (Path.Combine (folder, id + ".json"), JsonConvert.SerializeObject (new {
                script = new {
                    ScriptName = name,
                    ScriptUpdateVersion = updated,
                    roles = new [] { new { name = "HAMLET" }, new { name = "HORATIO" } },
                    lines = new [] { new { role = "HAMLET", text } }
                },
                Performance = new { ProductionExpiration = expiration }
            }));
        }

        /// <summary>
        /// Formats a date with the current culture's long date pattern, the form the tests expect
        /// expiration dates in on the page.
        /// </summary>
        static string Long (string date) => DateTime.Parse (date).ToString ("D");

        // A script server on 127.0.0.1 that answers one request, then closes; gives the request line.
        Task<string> Serve (string status, string body) {
            // Port 0 lets the system pick a free port, which is then written into ServerUrl, so
            // the app's next request comes here.
            var listener = new TcpListener (IPAddress.Loopback, 0);
            listener.Start ();
            AppData.Instance.ServerUrl = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            return Task.Run (() => {
                using (var client = listener.AcceptTcpClient ()) {
                    var reader = new StreamReader (client.GetStream ());
                    var request = reader.ReadLine ();
                    // Skips the header lines up to the blank line that ends them; no request body
                    // is read.
                    while (reader.ReadLine () != "") { }
                    // Content-Length is the body's character count, which equals its byte count
                    // because the body is encoded as ASCII.
                    var answer = Encoding.ASCII.GetBytes ("HTTP/1.1 " + status + "\r\nContent-Length: " + body.Length + "\r\n\r\n" + body);
                    client.GetStream ().Write (answer, 0, answer.Length);
                    // Stops after one answer, so a later request finds no server and cannot
                    // connect.
                    listener.Stop ();
                    return request;
                }
            });
        }

        [Fact]
        public void ScriptsListsTheSampleThenEachFileHidingARepeatedId () {
            WriteScript ("Macbeth");
            // The file name is also the name once trimmed, and the expected third row shows the
            // name with no ID.
            WriteScript (" Hamlet ", id: "Hamlet");
            Assert.Equal ("== Scripts ==\n[Scripts] [Script Info] [Voices]\n1. Romeo and Juliet (sample)\n2. Macbeth  123-4567\n3. Hamlet\n", Do ());
            // With a folder that does not exist, AvailableScripts skips the file search and gives
            // the sample alone.
            AppData.Instance.ScriptFolder = Path.Combine (folder, "missing");
            Assert.Equal ("000-0000", Assert.Single (AppData.Instance.AvailableScripts ()).ID);
        }

        [Fact]
        public void SelectingARowMakesItCurrentAndOpensItsInfo () {
            WriteScript ("Macbeth");
            // Row 2 is 123-4567, because the sample always takes row 1.
            Assert.StartsWith ("== Script Info ==\n[Scripts] [Script Info] [Voices] [Tips]\nID: 123-4567\n", Do ("2"));
            Assert.Equal ("Macbeth", AppData.Instance.script.ScriptName);
        }

        [Fact]
        public void ScriptInfoShowsTheSamplesCountsAgainOnReturn () {
            var text = Do ("Script Info");
            Assert.Contains ("ID: 000-0000\nUpdated: " + DateTime.Parse ("2016-04-23 19:30").ToString ("f") + "\n", text);
            // Each row gives a role of the sample, then its number of lines, then its number of
            // words.
            Assert.Contains ("1. ROMEO  2  27\n2. JULIET  2  25\n3. NURSE  1  1\n", text);
            // A "000-" script has neither the expiration nor its check.
            Assert.DoesNotContain ("Expir", text);
            // Leaving for Voices and coming back must give the same page, so showing Script Info
            // again must not change the counts.
            Assert.Equal (text, Do ("Voices", "back"));
        }

        [Theory]
        [InlineData ("2009-05-01", "2000-01-01", "Expired: {0} (red)\n")]
        [InlineData ("not a date", "2999-01-01", "Expires: {0}\n")]
        public void ScriptInfoHidesOldOrUnreadableUpdatesAndMarksExpiry (string updated, string expiration, string expected) {
            // First case: an update from 2009 is hidden and the past expiration shows in red.
            // Second: an update that is no date is hidden and a future expiration reads Expires.
            WriteScript ("Macbeth", updated, expiration);
            var text = Do ("2");
            Assert.DoesNotContain ("Updated", text);
            Assert.Contains (string.Format (expected, Long (expiration)), text);
            Assert.Contains ("[Check Script Expiration]", text);
        }

        [Fact]
        public void RoleWordCountsGroupThousandsAndShowZero () {
            // The 12345-word line appears as 12,345 in the expected text, and HORATIO, who has no
            // lines, shows 0 lines and 0 words.
            WriteScript ("Macbeth", text: string.Join (" ", Enumerable.Repeat ("word", 12345)));
            Assert.Contains ("1. HAMLET  1  12,345\n2. HORATIO  0  0\n", Do ("2"));
        }

        [Fact]
        public void MenuOpensEachPageAndTipsShowHelpInAPopup () {
            Assert.StartsWith ("== Script Info ==", Do ("Script Info"));
            Assert.StartsWith ("== Voices ==", Do ("Voices"));
            // Tips opens a modal popup, so the following back pops the modal stack and returns to
            // Voices.
            Assert.Contains ("Speak plays a test sentence", Do ("Tips"));
            Assert.StartsWith ("== Voices ==", Do ("back"));
            Assert.StartsWith ("== Scripts ==", Do ("Scripts"));
            Assert.Contains ("each role's number of lines and words", Do ("Script Info", "Tips"));
            Assert.StartsWith ("== Script Info ==", Do ("back"));
        }

        [Fact]
        public async Task CheckScriptExpirationShowsTheServersDate () {
            WriteScript ("Macbeth");
            // Serve is started before the tap because it sets ServerUrl; its request task is
            // awaited only after the page shows the date.
            var request = Serve ("200 OK", "2999-01-01");
            Do ("2", "Check Script Expiration");
            Assert.Contains ("Expires: " + Long ("2999-01-01") + "\n", WaitFor (x => x.Contains ("Expires")));
            // The request path ends with the current script's ID, here the one selected in row 2.
            Assert.StartsWith ("GET /expiration/123-4567 ", await request);
            Assert.Empty (screen.Alerts);
        }

        [Fact]
        public void CheckScriptExpirationRefusedOrUnreachableAlertsAndKeepsTheDate () {
            WriteScript ("Macbeth");
            var before = Do ("2");
            // A status other than 200 leaves the date as it was and raises the alert.
            Serve ("403 Forbidden", "2999-01-01");
            Do ("Check Script Expiration");
            // The alert count is polled rather than the page, because a failed check leaves the
            // page unchanged.
            WaitFor (x => screen.Alerts.Count == 1);
            // The server has closed: the next check finds no server.
            Do ("Check Script Expiration");
            WaitFor (x => screen.Alerts.Count == 2);
            Assert.Equal (Enumerable.Repeat ("Unable to check the script expiration.", 2), screen.Alerts);
            // 2000-01-01 is the date WriteScript stored, so neither failed check changed it.
            Assert.Equal ("2000-01-01", AppData.Instance.Performance.ProductionExpiration);
            Assert.Equal (before, screen.Render ());
        }

        [Fact]
        public void SpeakUsesTheRowsRoleVoice () {
            Do ();
            // The second role of the sample is JULIET, which row 2 of the Voices list shows. The
            // expected result is an empty language, speed 1, pitch 1 and the voice name set here.
            AppData.Instance.script.roles [1].VoiceName = "en-gb";
            Do ("Voices", "2 Speak");
            Assert.Equal ("|1|1|en-gb", voice.Said);
        }

        [Fact]
        public void EditSetsTheRolesVoiceForTheNextSpeakAndKeepsANonNumber () {
            Assert.StartsWith ("== JULIET ==", Do ("Voices", "2 Edit"));
            // "fast" is not a number, so pitch stays 1, and the result is language fr, speed 2,
            // pitch 1 and an empty voice name.
            Do ("Language = fr", "Speed = 2", "Pitch = fast", "back", "2 Speak");
            Assert.Equal ("fr|2|1|", voice.Said);
        }
    }
}

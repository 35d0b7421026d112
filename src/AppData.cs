using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace Theatre
{
    /// <summary>
    /// The app's shared state: the current script, its performance data and the settings.
    /// </summary>
    public class AppData {
        public static AppData Instance = new AppData ();

        public string SampleScriptId = "000-0000";
        public string scriptID;
        public Script script = new Script ();
        public Performance Performance = new Performance ();
        public bool CheckForExpiration = true;
        public Page VoicesEditInstance;
        // The user's scripts, each <ID>.json.
        public string ScriptFolder = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "Theatre");
        // The script server.
        public string ServerUrl = "http://localhost:8080/";

        public AppData () {
            scriptID = SampleScriptId;
        }

        /// <summary>
        /// The script file's JSON; the sample script ships inside the app.
        /// </summary>
        string ReadScript (string id) {
            if (id == SampleScriptId) {
                using (var reader = new StreamReader (typeof(AppData).Assembly.GetManifestResourceStream (id + ".json"))) {
                    return reader.ReadToEnd ();
                }
            }
            return File.ReadAllText (Path.Combine (ScriptFolder, id + ".json"));
        }

        public void loadScript () {
            var json = JObject.Parse (ReadScript (scriptID));
            script = json ["script"].ToObject<Script> ();
            Performance = json ["Performance"].ToObject<Performance> ();
        }

        /// <summary>
        /// The sample script first, then each script in ScriptFolder.
        /// </summary>
        public List<AvailScriptInfo> AvailableScripts () {
            var ids = new List<string> { SampleScriptId };
            if (Directory.Exists (ScriptFolder)) {
                ids.AddRange (Directory.GetFiles (ScriptFolder, "*.json").OrderBy (x => x).Select (Path.GetFileNameWithoutExtension));
            }
            return ids.Select (id => new AvailScriptInfo { ID = id, Name = (string)JObject.Parse (ReadScript (id)) ["script"] ["ScriptName"] }).ToList ();
        }

        /// <summary>
        /// Asks the script server for the current script's expiration date; when it gives none,
        /// the date stays as it was and an interactive check tells the user.
        /// </summary>
        public async Task CheckExpirationData (Page page, bool interactive) {
            try {
                using (var client = new HttpClient ()) {
                    var response = await client.GetAsync (ServerUrl + "expiration/" + scriptID);
                    if (response.StatusCode == HttpStatusCode.OK) {
                        Performance.ProductionExpiration = (await response.Content.ReadAsStringAsync ()).Trim ();
                        return;
                    }
                }
            } catch (HttpRequestException) {
            }
            if (interactive) {
                await page.DisplayAlert ("Script Expiration", "Unable to check the script expiration.", "OK");
            }
        }
    }
}

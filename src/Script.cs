using System;
using System.Collections.Generic;
using System.Linq;

namespace Theatre
{
    /// <summary>
    /// A theatre script: its roles and its lines, each line spoken by the role of that name.
    /// </summary>
    public class Script {
        public string ScriptName { get; set; } = "";
        public string ScriptUpdateVersion { get; set; } = "";
        public List<Role> roles { get; set; } = new List<Role> ();
        public List<ScriptLine> lines { get; set; } = new List<ScriptLine> ();

        /// <summary>
        /// Sets each role's line and word counts from the lines; counting again gives the same numbers.
        /// </summary>
        public void CountLines () {
            foreach (var role in roles) {
                var roleLines = lines.Where (x => x.role == role.name).ToList ();
                role.lineCnt = roleLines.Count;
                role.wordCnt = roleLines.Sum (x => x.text.Split ((char[])null, StringSplitOptions.RemoveEmptyEntries).Length);
            }
        }
    }

    /// <summary>
    /// A role with its counts and the voice that reads it aloud; speed and pitch 1 are normal.
    /// </summary>
    public class Role {
        public string name { get; set; }
        public int lineCnt { get; set; }
        public int wordCnt { get; set; }
        public string VoiceLanguage { get; set; } = "";
        public float VoiceSpeed { get; set; } = 1;
        public float VoicePitch { get; set; } = 1;
        public string VoiceName { get; set; } = "";
    }

    public class ScriptLine {
        public string role { get; set; }
        public string text { get; set; }
    }

    public class Performance {
        public string ProductionExpiration { get; set; } = "";
    }
}

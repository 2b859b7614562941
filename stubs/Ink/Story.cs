// The ink replacement: a small working Ink.Runtime that plays the knots of compiled ink JSON
// (inkVersion 21): text, line ends, tags, "end" and "done", and the visit counts of knots.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace Ink.Runtime
{
    public class Story
    {
        readonly Dictionary<string, JsonElement> knots = new Dictionary<string, JsonElement>();
        JsonElement content;
        int index;

        public Story(string jsonString)
        {
            // The knots are the named containers in the object that ends root.
            JsonElement root = JsonDocument.Parse(jsonString).RootElement.GetProperty("root");
            foreach (JsonProperty named in root[root.GetArrayLength() - 1].EnumerateObject())
                if (named.Value.ValueKind == JsonValueKind.Array)
                    knots[named.Name] = named.Value;
        }

        public StoryState state { get; } = new StoryState();

        public bool canContinue { get; private set; }

        public void ChoosePathString(string path, bool resetCallstack = true)
        {
            if (!knots.TryGetValue(path, out content))
                throw new ArgumentException($"Path not found in the story: {path}");
            index = 0;
            JsonElement last = content[content.GetArrayLength() - 1];
            // Bit 1 of a container's "#f" flags means its visits are counted.
            if (last.ValueKind == JsonValueKind.Object && last.TryGetProperty("#f", out JsonElement flags) && (flags.GetInt32() & 1) != 0)
                state.visits[path] = state.VisitCountAtPathString(path) + 1;
            SkipToContent();
        }

        public string Continue()
        {
            var line = new StringBuilder();
            var tags = new List<string>();
            StringBuilder tag = null;
            while (canContinue)
            {
                string item = content[index++].GetString();
                if (item == "\n")
                    break;
                if (item == "#")
                    tag = new StringBuilder();
                else if (item == "/#")
                {
                    tags.Add(tag.ToString().Trim());
                    tag = null;
                }
                else
                    (tag ?? line).Append(item.Substring(1));
                SkipToContent();
            }
            state.currentTags = tags;
            SkipToContent();
            return line.ToString().TrimEnd(' ') + "\n";
        }

        // Steps over what is not text, a line end or a tag; "end" and "done" stop the story.
        void SkipToContent()
        {
            for (; index < content.GetArrayLength(); index++)
            {
                JsonElement item = content[index];
                string text = item.ValueKind == JsonValueKind.String ? item.GetString() : null;
                if (text == "end" || text == "done")
                    break;
                if (text != null && (text.StartsWith("^") || text == "\n" || text == "#" || text == "/#"))
                {
                    canContinue = true;
                    return;
                }
            }
            canContinue = false;
        }
    }

    public class StoryState
    {
        internal readonly Dictionary<string, int> visits = new Dictionary<string, int>();

        public List<string> currentTags { get; internal set; } = new List<string>();

        public int VisitCountAtPathString(string pathString) => visits.TryGetValue(pathString, out int count) ? count : 0;
    }
}

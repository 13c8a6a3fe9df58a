/*
 * Splits a markup string into Runs: plain text between tags, and brace tags of name:value pairs
 * that become game items, links or images. Parse alternates between text blocks and tags to keep
 * their order. ParseRichContent turns each tag into one Run, whose two strings mean different
 * things for each type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Beltelio.Data;


namespace Solnelix.Models
{
    public struct Run
    {
        private readonly RichContentType _type;
        private readonly string _item1;
        private readonly string _item2;

        private Run(RichContentType type, string item1, string item2)
        {
            _type = type;
            _item1 = item1;
            _item2 = item2;
        }

        public RichContentType Type
        {
            get { return _type; }
        }

        public string Text
        {
            get { return _item2; }
        }

        public string ImageName
        {
            get { return _item1; }
        }

        public string LinkUri
        {
            get { return _item1; }
        }

        public GameItemType ItemType
        {
            get
            {
                // int.Parse throws FormatException when the tag's type value is not numeric, and
                // ArgumentNullException when the tag had none.
                var value = int.Parse(_item2);
                return (GameItemType)value;
            }
        }

        public TItemData GetItemDataAs<TItemData>() where TItemData : class, IUnique<int>
        {
            if (!GameDb.TableExists<TItemData>())
            {
                return null;
            }

            var id = int.Parse(_item1);
            return GameDb.From<TItemData>().Get(id);
        }

        internal static Run Create(RichContentType type, string item1, string item2)
        {
            return new Run(type, item1, item2);
        }
    }

    public static class RichText
    {
        /// <summary>
        /// A tag runs from an opening brace to the first closing brace and takes the whitespace
        /// around it, so text next to a tag is trimmed; nested braces are not supported.
        /// </summary>
        private static Regex _sSplitPattern = new Regex(@"\s*{.*?}\s*");
        private static Regex _sNameValuePattern = new Regex(@"(?<name>\w+)\s*:(?<value>.*?)(;|})");

        public static Run[] Parse(string input)
        {
            var runs = new List<Run>();

            // Raw newlines are dropped before {nl} is turned into one, so only {nl} produces line
            // breaks, and it never reaches the split as a tag.
            input = input.Replace("\n", string.Empty);
            input = input.Replace("{nl}", "\n");

            var blocks = _sSplitPattern.Split(input);
            var matches = _sSplitPattern.Matches(input).Cast<Match>().Select(m => m.Value).ToList();

            var blockEnumerator = blocks.GetEnumerator();
            var matchEnumerator = matches.GetEnumerator();

            var index = 0;
            var goNext = true;
            while (goNext)
            {
                goNext = false;

                // Split gives one more block than there are tags, so even steps take a block and
                // odd steps take a tag. Example: Get {item:12;type:3;} now yields text Get, an
                // item with id 12 and type 3, then text now; the loop stops at step 3 when no tag
                // remains.
                if (((index++) % 2) == 0)
                {
                    if (!blockEnumerator.MoveNext())
                    {
                        continue;
                    }
                    goNext = true;

                    var block = blockEnumerator.Current as string;
                    // An empty block, such as the one before a leading tag, is skipped, but the
                    // loop still moves on to the next tag.
                    if (string.IsNullOrEmpty(block))
                    {
                        continue;
                    }
                    runs.Add(Run.Create(RichContentType.PlainText, null, block));
                }
                else
                {
                    if (!matchEnumerator.MoveNext())
                    {
                        continue;
                    }
                    goNext = true;

                    var value = matchEnumerator.Current;
                    Run run;
                    ParseRichContent(value, out run);

                    runs.Add(run);
                }
            }


            return runs.ToArray();
        }

        private static void ParseRichContent(string input, out Run run)
        {
            var matches = _sNameValuePattern.Matches(input);
            var type = RichContentType.PlainText;
            string item1 = null;
            string item2 = null;

            // Later pairs overwrite earlier ones, and a tag with only text stays PlainText. Values
            // keep any whitespace after the colon and cannot contain a semicolon.
            foreach (Match m in matches)
            {
                var name = m.Groups["name"].Value;
                var value = m.Groups["value"].Value;

                if (name == "item")
                {
                    type = RichContentType.GameItem;
                    item1 = value;
                }
                else if (name == "link")
                {
                    type = RichContentType.Link;
                    item1 = value;
                }
                else if (name == "image")
                {
                    type = RichContentType.Image;
                    item1 = value;
                }
                else if (name == "text" || name == "type")
                {
                    item2 = value;
                }
            }

            run = Run.Create(type, item1, item2);
        }
    }
}

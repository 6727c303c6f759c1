/*
 * Data model for a story, read with Newtonsoft.Json. A story holds its ID, name, author, end-page
 * image and a list of pages, and each page has an index, an image path, an audio path, text and a
 * focus config path.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace StoryGame
{
    public class StoryStructure
    {
        public int GameID { get; set; }

        [JsonProperty(Required = Required.Default)]
        public string StoryName { get; set; }

        [JsonProperty(Required = Required.Default)]
        public string Author { get; set; }
        /// <summary>
        /// This list is read from and written to the JSON name mListPage, since no JsonProperty
        /// renames it.
        /// </summary>
        public List<StoryPageStructure> mListPage { get; set; }

        [JsonProperty(Required = Required.Default)]
        public string EndpageImage { get; set; }
    }

    public class StoryPageStructure
    {
        [JsonProperty(Required = Required.Default)]
        public int PageIndex { get; set; }

        [JsonProperty(Required = Required.Default)]
        public string BackPageImagePath { get; set; }

        [JsonProperty(Required = Required.Default)]
        public string FrontPageAudioPath { get; set; }

        [JsonProperty(Required = Required.Default)]
        public string FrontPageText { get; set; }

        [JsonProperty(Required = Required.Default)]
        public string FocusConfigPath { get; set; }
    }
}

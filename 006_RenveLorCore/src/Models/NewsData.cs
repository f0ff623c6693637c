/*
 * Holds a list of news items, each with string Id, Start and End values.
 */
using System.Collections.Generic;

namespace RenveLor.Core.Models
{
    public class NewsData
    {
        public List<NewsItem> News { get; set; }

        public class NewsItem
        {
            public string Id { get; set; }
            public string Start { get; set; }
            public string End { get; set; }
        }
    }
}

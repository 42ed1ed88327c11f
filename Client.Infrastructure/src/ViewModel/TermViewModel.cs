/*
 * Data holder for a term: id, title, forum and quiz URLs, links, forum service URL, and a function
 * mapping two strings to a forum id.
 */
using System;
using System.Collections.Generic;

namespace Client.Infrastructure.ViewModel
{
    public class TermViewModel
    {
        public String TermId { get; set; }
        public String TermTitle { get; set; }
        public String ForumUrl { get; set; }
        public String QuizUrl { get; set; }
        public List<String> TermLinks { get; set; }
        public Func<String, String, String> ForumIdGenerator { get; set; }
        public string ForumServiceUrl { get; set; }
    }
}

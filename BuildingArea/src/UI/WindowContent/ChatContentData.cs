using System.Collections.Generic;

namespace UI.WindowContent
{
    /// <summary>
    /// Content of the chat window: the newest PageLimit messages are shown.
    /// </summary>
    public class ChatContentData
    {
        public string Title { get; set; }
        public List<string> Messages { get; set; }
        public int PageLimit { get; set; }
    }
}

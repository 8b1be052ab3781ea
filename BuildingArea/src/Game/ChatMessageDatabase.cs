using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// The chat messages received so far, oldest first.
    /// </summary>
    public class ChatMessageDatabase
    {
        public List<string> Database { get; set; } = new List<string>();
    }
}

/*
 * Models one node of an event topic tree: a Topic may carry a Message describing its content and
 * holds its child Topics in Subtopics, so a whole tree is reached by walking down from a root; all
 * arguments are stored as given.
 */
using System.Collections.Generic;

namespace IxtaLin.ActionRules.Events
{
    public class Topic
    {
        public Topic(Namespace ns,
                     string name,
                     string niceName,
                     Message content,
                     bool isTopic,
                     IList<Topic> subtopics)
        {
            this.Namespace = ns;
            Name = name;
            NiceName = niceName;
            Content = content;
            IsTopic = isTopic;
            Subtopics = subtopics;
        }

        public Namespace Namespace { get; private set; }

        public string Name { get; private set; }

        public string NiceName { get; private set; }

        public Message Content { get; private set; }

        public bool IsTopic { get; private set; }

        public IList<Topic> Subtopics { get; private set; }
    }
}

/*
 * Wraps the demos element. Each repeated demo child is read as one string into DemoList.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MilaTro.Core.Models
{
    public class Demos
    {
        private List<string> _version;

        [XmlElement("demo")]
        public List<string> DemoList
        {
            get { return _version; }
            set { _version = value; }
        }
    }
}

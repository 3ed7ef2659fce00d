/*
 * Converts objects to and from XML strings with DataContractSerializer. Serialize sends the
 * serializer's output through XmlDataWriterDecorator. That decorator holds back each start element
 * until something is written inside it, so an element with nothing between its start and end is
 * left out. It also drops the serializer's own xmlns:i declarations, declares that namespace once
 * on the root, and removes characters XML does not allow from string content. Deserialize reads
 * through NodeXmlReaderDecorator instead of the bare reader.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace Cydanor.Media.Loading
{
    public class DataSerializationHelper
    {
        /// <summary>
        /// Serializes by the runtime type of data, so a derived object is written as its own
        /// contract, and a null data throws on GetType. The result has no XML declaration and, when
        /// indent is set, two-space indentation.
        /// </summary>
        public static string Serialize(object data, bool indent = true)
        {
            var settings = new XmlWriterSettings
            {
                Indent = indent,
                IndentChars = "  ",
                OmitXmlDeclaration = true,
                ConformanceLevel = ConformanceLevel.Document,
                CheckCharacters = true
            };

            // The writer fills this builder. It is read only after both using blocks end, once the
            // decorator and writer have been disposed and their buffered output flushed into it.
            var stringBuilder = new StringBuilder();
            using(var xmlWriter = XmlWriter.Create(stringBuilder, settings))
            {
                using(var xmlDataWriterDecorator = new XmlDataWriterDecorator(xmlWriter))
                {
                    var dataSerializer = new DataContractSerializer(data.GetType());
                    dataSerializer.WriteObject(xmlDataWriterDecorator, data);
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Parses a document with a single root element into T. The using blocks dispose the
        /// decorator, then the XmlReader, then the StringReader, whether ReadObject returns or
        /// throws.
        /// </summary>
        public static T Deserialize<T>(string xmlString)
        {
            var settings = new XmlReaderSettings
            {
                ConformanceLevel = ConformanceLevel.Document,
            };

            using (var stringReader = new StringReader(xmlString))
            {
                using (var xmlReader = XmlReader.Create(stringReader, settings))
                {
                    using (var xmlNodeReaderDecorator = new NodeXmlReaderDecorator(xmlReader))
                    {
                        var dataSerializer = new DataContractSerializer(typeof(T));
                        return (T)dataSerializer.ReadObject(xmlNodeReaderDecorator);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Passes writes to the wrapped XmlWriter, except that a start element is buffered in the
    /// _element fields until an attribute, content or Flush forces it out. Content and attribute
    /// writes call FlushStartElement first, so the buffered tag comes before them.
    /// </summary>
    public class XmlDataWriterDecorator : XmlWriter
    {
        public const string InstanceNamespace = "http://www.w3.org/2001/XMLSchema-instance";

        private readonly XmlWriter _writer;
        /// <summary>
        /// True until the first element is actually written; that element, the root, gets the
        /// single xmlns:i declaration.
        /// </summary>
        private bool _isRootElementPending = true;
        private bool _isSkippingAttribute;
        /// <summary>
        /// Set while a start element is buffered but not yet written; the prefix, local name and
        /// namespace fields hold its tag.
        /// </summary>
        private bool _isStartElementPending;
        private string _elementPrefix;
        private string _elementLocalName;
        private string _elementNamespace;

        public XmlDataWriterDecorator(XmlWriter writer)
        {
            _writer = writer;
        }

        public override void WriteStartDocument()
        {
            _writer.WriteStartDocument();
        }

        public override void WriteStartDocument(bool standalone)
        {
            _writer.WriteStartDocument(standalone);
        }

        public override void WriteEndDocument()
        {
            _writer.WriteEndDocument();
        }

        public override void WriteDocType(string name, string pubid, string sysid, string subset)
        {
            _writer.WriteDocType(name, pubid, sysid, subset);
        }

        /// <summary>
        /// Writes out any element still buffered, since it now has a child, then buffers this one
        /// in its place.
        /// </summary>
        public override void WriteStartElement(string prefix, string localName, string ns)
        {
            FlushStartElement();
            _isStartElementPending = true;
            _elementPrefix = prefix;
            _elementLocalName = localName;
            _elementNamespace = ns;
        }

        private void FlushStartElement()
        {
            if (_isStartElementPending)
            {
                _writer.WriteStartElement(_elementPrefix, _elementLocalName, _elementNamespace);
                _isStartElementPending = false;
                if (_isRootElementPending)
                {
                    // Declares the i prefix for InstanceNamespace on the root, so i:nil and i:type
                    // attributes on inner elements still resolve after WriteStartAttribute drops
                    // the serializer's own xmlns:i declarations.
                    _writer.WriteAttributeString("xmlns", "i", null, InstanceNamespace);
                    _isRootElementPending = false;
                }
            }
        }

        /// <summary>
        /// If the start tag is still buffered, nothing was written inside it, so the element is
        /// dropped instead of closed. For example, a start of Tags followed directly by its end
        /// writes nothing at all.
        /// </summary>
        public override void WriteEndElement()
        {
            if (_isStartElementPending)
            {
                _isStartElementPending = false;
            }
            else
            {
                _writer.WriteEndElement();
            }
        }

        public override void WriteFullEndElement()
        {
            _writer.WriteFullEndElement();
        }

        /// <summary>
        /// An xmlns:i declaration is swallowed without writing the buffered start element, and
        /// _isSkippingAttribute makes WriteString and WriteEndAttribute skip its value and end. Any
        /// other attribute forces the start tag out first.
        /// </summary>
        public override void WriteStartAttribute(string prefix, string localName, string ns)
        {
            if (prefix == "xmlns" && localName == "i")
            {
                _isSkippingAttribute = true;
            }
            else
            {
                FlushStartElement();
                _writer.WriteStartAttribute(prefix, localName, ns);
            }
        }

        public override void WriteEndAttribute()
        {
            if (_isSkippingAttribute)
            {
                _isSkippingAttribute = false;
            }
            else
            {
                _writer.WriteEndAttribute();
            }
        }

        public override void WriteCData(string text)
        {
            FlushStartElement();
            _writer.WriteCData(text);
        }

        public override void WriteComment(string text)
        {
            FlushStartElement();
            _writer.WriteComment(text);
        }

        public override void WriteProcessingInstruction(string name, string text)
        {
            FlushStartElement();
            _writer.WriteProcessingInstruction(name, text);
        }

        public override void WriteEntityRef(string name)
        {
            FlushStartElement();
            _writer.WriteEntityRef(name);
        }

        public override void WriteCharEntity(char ch)
        {
            FlushStartElement();
            _writer.WriteCharEntity(ch);
        }

        public override void WriteWhitespace(string ws)
        {
            FlushStartElement();
            _writer.WriteWhitespace(ws);
        }

        public override void WriteString(string text)
        {
            if (_isSkippingAttribute)
            {
                // We're skipping the namespace attributes, don't bother writing the string
                return;
            }
            FlushStartElement();
            _writer.WriteString(RemoveInvalidXmlChars(text));
        }

        public override void WriteSurrogateCharEntity(char lowChar, char highChar)
        {
            FlushStartElement();
            _writer.WriteSurrogateCharEntity(lowChar, highChar);
        }

        public override void WriteChars(char[] buffer, int index, int count)
        {
            FlushStartElement();
            _writer.WriteChars(buffer, index, count);
        }

        public override void WriteRaw(char[] buffer, int index, int count)
        {
            FlushStartElement();
            _writer.WriteRaw(buffer, index, count);
        }

        public override void WriteRaw(string data)
        {
            FlushStartElement();
            _writer.WriteRaw(data);
        }

        public override void WriteBase64(byte[] buffer, int index, int count)
        {
            FlushStartElement();
            _writer.WriteBase64(buffer, index, count);
        }

        /// <summary>
        /// Writes out a buffered start element, so after a Flush that element is kept even if
        /// nothing is written inside it.
        /// </summary>
        public override void Flush()
        {
            FlushStartElement();
            _writer.Flush();
        }

        public override string LookupPrefix(string ns)
        {
            return _writer.LookupPrefix(ns);
        }

        public override WriteState WriteState
        {
            get { return _writer.WriteState; }
        }

        private string RemoveInvalidXmlChars(string text)
        {
            // A surrogate pair is kept whole; each half alone is not a valid XML char.
            return new string(text.Where((c, i) => IsValidXmlChar(c)
                || char.IsSurrogatePair(text, i) || (i > 0 && char.IsSurrogatePair(text, i - 1))).ToArray());
        }

        private bool IsValidXmlChar(char c)
        {
            try
            {
                // VerifyXmlChars throws XmlException on a char XML does not allow, such as a lone
                // surrogate, and the catch turns that into false.
                return XmlConvert.VerifyXmlChars(c.ToString()) != null;
            }
            catch (System.Exception)
            {
                return false;
            }
        }


    }
}

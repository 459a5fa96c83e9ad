// Stand-in for Mono's internal Mono.Xml.SmallXmlParser (a SAX-style parser): hands the parsing on to System.Xml.XmlReader
// and reports the elements, attributes and text to the game's handler.
using System.IO;
using System.Xml;

namespace Mono.Xml
{
	public class SmallXmlParser
	{
		public interface IContentHandler
		{
			void OnStartParsing(SmallXmlParser parser);
			void OnEndParsing(SmallXmlParser parser);
			void OnStartElement(string name, IAttrList attrs);
			void OnEndElement(string name);
			void OnProcessingInstruction(string name, string text);
			void OnChars(string text);
			void OnIgnorableWhitespace(string text);
		}

		/// <summary>
		/// Only lookup by name is offered here; Mono's attribute list also gives the count, and
		/// names and values by index.
		/// </summary>
		public interface IAttrList
		{
			string GetValue(string name);
		}

		class AttrList : IAttrList
		{
			readonly XmlReader reader;

			public AttrList(XmlReader reader)
			{
				this.reader = reader;
			}

			public string GetValue(string name)
			{
				return reader.GetAttribute(name);
			}
		}

		public void Parse(TextReader input, IContentHandler handler)
		{
			using (XmlReader reader = XmlReader.Create(input, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
			{
				handler.OnStartParsing(this);
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							string name = reader.Name;
							bool empty = reader.IsEmptyElement;
							handler.OnStartElement(name, new AttrList(reader));
							if (empty)
								handler.OnEndElement(name);
							break;
						case XmlNodeType.EndElement:
							handler.OnEndElement(reader.Name);
							break;
						case XmlNodeType.Text:
						case XmlNodeType.CDATA:
							handler.OnChars(reader.Value);
							break;
						case XmlNodeType.Whitespace:
						case XmlNodeType.SignificantWhitespace:
							handler.OnIgnorableWhitespace(reader.Value);
							break;
						case XmlNodeType.ProcessingInstruction:
							handler.OnProcessingInstruction(reader.Name, reader.Value);
							break;
					}
				}
				handler.OnEndParsing(this);
			}
		}
	}
}

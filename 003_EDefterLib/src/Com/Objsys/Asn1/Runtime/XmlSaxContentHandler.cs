namespace Com.Objsys.Asn1.Runtime
{
	
	
    /// <summary> This interface was part of the SAX 1.0 Java package prior to release 2.0. The package created a set of interfaces
    /// and implementation classes for use in XML work. Although SAX has been incorporated into the versions of Java
    /// used here, Java has incorporated a dtd class which is used by the Runtime. As a result the ambivocity between SAX 1.0
    /// and 2.0 resulted in a change to move the original SAX packaging distribution to objsys runtime distribution packages.
    /// The classes have been modified to accomplish that end. All references to SAX classes in the SAX 2.0 XMLjava package
    /// were removed and in any case in which an overlapping class (dtd), or class name (org.xml.SAXException) were replaced
    /// with an obsys.runtime version that follows the SAX 1.0 specification. 
    /// <p>
    /// ORIGINAL DOCUMENTATION NOTE
    /// Receive notification of basic content events.
    /// <p>
    /// This is the main interface that most SAX applications
    /// implement: if the application needs to be informed of basic parsing
    /// events, it implements this interface and registers itself with
    /// the runtime parser using {@link SaxParser#setDocumentHandler
    /// SaxParser.setDocumentHandler}.  The parser uses the instance to
    /// report basic document-related events like the start and end
    /// of elements and character data.
    /// <p>
    /// The order of events in this interface is very important, and
    /// mirrors the order of information in the document itself.  For
    /// example, all of an element's content (character data, processing
    /// instructions, and/or subelements) will appear, in order, between
    /// the startElement event and the corresponding endElement event.
    /// <p>
    /// Application writers who do not want to implement the entire
    /// interface can derive a class from HandlerBase, which implements
    /// the default functionality; parser writers can
    /// instantiate HandlerBase to obtain a default handler.  The application
    /// can find the location of any document event using the Locator
    /// interface supplied by the 
    /// {@link #setDocumentLocator setDocumentLocator} method.
    /// </p>
    /// <p>All SAX events are passed through SaxParserEvent.java in order
    /// to handle all exceptions centrally. Handler writers interested in native processing
    /// can override support to do so. This is done by first overriding the set* methods in HandlerBase
    /// (in XmlHandler.java) and <b>NOT</b> calling the super.set* method, this ensures that the
    /// event class is not installed. Next, use the standard SAX names, but with the set/get omitted and an
    /// initial lower case letter,  as the names for the native handler.
    /// </p>
    /// <p>     
    ///
    /// An application can register a basic content handler with
    /// the SAX parser in order
    /// to receive notification of basic document-related events.
    /// </p>
    /// </summary>
    public interface XmlSaxContentHandler
    {
        // This list is a subset of the SAX list with many of the esoteric calls
        // left out.

        void Characters(System.Char[] ch, int start, int length);

        /// <summary>
        /// Under SAX ordering this is the last event of a parse.
        /// </summary>
        void EndDocument();

        /// <summary>
        /// Receives the same names as the StartElement it closes, and events nest strictly.
        /// </summary>
        void EndElement(System.String namespaceURI, System.String localName, System.String qName);

        /// <summary>
        /// Fires after the EndElement of the element that declared the prefix.
        /// </summary>
        void EndPrefixMapping(System.String prefix);

        /// <summary>
        /// The data is ch[start .. start+length). The array may be reused between calls, so copy it
        /// before keeping it.
        /// </summary>
        void IgnorableWhitespace(System.Char[] Ch, int Start, int Length);

        /// <summary>
        /// data excludes the target and the whitespace that follows it. No processing instruction
        /// is reported for the XML declaration.
        /// </summary>
        void ProcessingInstruction(System.String target, System.String data);

        /// <summary>
        /// Under SAX this call precedes StartDocument. Locator values are only meaningful while a
        /// handler method is running.
        /// </summary>
        void SetDocumentLocator(XmlSaxLocator locator);

        // we're just not going to process any entities.
        void SkippedEntity(System.String name);

        /// <summary>
        /// Fires once, before any element event.
        /// </summary>
        void StartDocument();

        /// <summary>
        /// localName may be empty when namespace processing is off, with qName then holding the
        /// name. atts covers only this element.
        /// </summary>
        void StartElement(System.String namespaceURI, System.String localName, System.String qName,
                            Runtime.XmlAttributes atts);

        /// <summary>
        /// Fires before the StartElement that declares the mapping.
        /// </summary>
        void StartPrefixMapping(System.String prefix, System.String uri);
    }
}

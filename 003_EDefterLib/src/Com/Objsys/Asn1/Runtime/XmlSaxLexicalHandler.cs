using System;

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
    /// Basic interface for lexical handlers.
    /// <p>
    /// This is an optional extension handler for SAX1 that provides
    /// lexical information about an XML document, such as comments
    /// and CDATA section boundaries.
    /// XML readers are not required to recognize this handler,
    /// and it is not part of core-only SAX1 distributions.
    /// <p>
    /// The events in the lexical handler apply to the entire
    /// document, not just to the document element, and all
    /// lexical handler events must appear between the
    /// content handler's startDocument and endDocument events.
    /// <p>
    /// To set the LexicalHandler for an XML reader, use the
    /// {@link PropertyNames.LEXICAL_HNDLR setProperty} method
    /// with the property name
    /// property name <code>http://xml.org/sax/handlers/LexicalHandler</code>
    /// and an object implementing this interface (or null) as the value.
    /// If the reader does not report lexical events, it will throw a
    /// {@link SaxNotRecognizedException SaxNotRecognizedException}.
    /// <p>
    /// For an example of a lexical-handler implementation, see
    /// the Java.Sax.Helpers.HandlerBase class.
    /// </p>
	/// <p> See XmlSaxContentHandler for a more in depth summmary of how this was changed.
    /// </p>
	/// </summary>
    public interface XmlSaxLexicalHandler
	{
        // This list is a subset of the SAX list with many of the esoteric calls
        // left out.

		void  Comment(System.Char[] ch, int start, int length);
		
		/// <summary>
		/// CDATA events only bracket the section. The text itself arrives through the content
		/// handler's Characters.
		/// </summary>
		void  EndCDATA();
		
		/// <summary>
		/// All DTD declarations arrive between StartDTD and this call.
		/// </summary>
		void  EndDTD();
		
		/// <summary>
		/// Must pair with the StartEntity of the same name.
		/// </summary>
		void  EndEntity(System.String name);
		
		void  StartCDATA();
		
		/// <summary>
		/// publicId and systemId are null when the DOCTYPE omits them.
		/// </summary>
		void  StartDTD(System.String name, System.String publicId, System.String systemId);
		
		/// <summary>
		/// Under SAX, parameter entity names begin with '%' and the external DTD subset is reported
		/// as "[dtd]".
		/// </summary>
		void  StartEntity(System.String name);
	}
}

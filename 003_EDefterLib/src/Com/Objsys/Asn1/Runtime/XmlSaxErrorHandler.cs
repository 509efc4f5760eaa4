namespace Com.Objsys.Asn1.Runtime
{
	/// <summary> This interface was part of the SAX 1.0 Java package prior to release 2.0. The package created a set of interfaces
	/// and implementation classes for use in XML work. Although SAX has been incorporated into the versions of Java
	/// used here, Java has incorporated a dtd class which is used by the Runtime. As a result the ambivocity between SAX 1.0
	/// and 2.0 resulted in a change to move the original SAX packaging distribution to objsys runtime distribution packages.
	/// The classes have been modified to accomplish that end. All references to SAX classes in the SAX 2.0 XMLjava package
	/// were removed and in any case in which an overlapping class (dtd), or class name (org.xml.SAXException) were replaced
	/// with an obsys.runtime version that follows the SAX 1.0 specification. All error handling in the SAX 2.0 version of the original
	/// runtime was changed to Java's XMLException.
	/// <p>
	/// ORIGINAL DOCUMENTATION NOTE
	/// Basic interface for SAX error handlers.
	/// This interface is very similar to the ErrorHandler from the Java XML
	/// Extension Library, but was created separately to avoid a dependency
	/// on the extension library.  The two can, however, be intermixed.
	/// </p>
	/// <p> See XmlSaxContentHandler for a more in depth summmary of how this was changed.
	/// In older versions of SAX error handling was passed by a SAXParseException subclass of SAXException,
	/// beginning in version 2.0 the change to this class adds a throw exception to these methods
	/// and passes the SAXParseException directly to the user's error handling routine. This thow must
	/// be handled by the parser client. The parser does not specifically handle the error by outputting
	/// anything, this is solely the user or client's job.
    /// </p>
	/// </summary>
    public interface XmlSaxErrorHandler
	{
		
		/// <summary>Receive notification of an error.
		/// </summary>
		void  Error(System.Xml.XmlException exception);
		
		
		/// <summary>Receive notification of a fatal error.
		/// </summary>
		void  FatalError(System.Xml.XmlException exception);
		
		
		/// <summary>Receive notification of a warning.
		/// </summary>
		void  Warning(System.Xml.XmlException exception);
	}
}

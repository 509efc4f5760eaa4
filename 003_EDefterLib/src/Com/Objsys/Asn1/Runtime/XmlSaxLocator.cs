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
    ///
    /// Interface for associating a SAX event with a document
    /// location.  If a SAX runtime parser associates instances of
    /// this interface with the events that it sends to the application,
    /// the application will be able to find the location of any
    /// document event in the original document.
    /// <p>
    /// The locator allows the application to determine the end
    /// position of any document-related event, even if the parser
    /// is not reporting an error.  Typically, the application will
    /// use this information for reporting its own errors (such as
    /// character content that does not match an application's
    /// business rules).  The information returned by the locator
    /// is probably not sufficient for use with a search engine,
    /// nor with a scripting language, on its own, due to the lack
    /// of context for nesting elements like quotations..
    /// <p>
    /// Note that no parser is required to implement this interface,
    /// but if the interface is provided, parsers are strongly
    /// urged to do so.
    /// <p>
    /// The locator object is passed as a parameter to the
    /// SaxDocumentHandler.setLocator method.
    /// <p>
    /// The methods in this interface return extremely unstable
    /// data during the parse; applications must call them only within
    /// the scope of a SaxDocumentHandler method.
    /// </p>
	/// <p> See XmlSaxContentHandler for a more in depth summmary of how this was changed.
    /// </p>
	/// </summary>
    public interface XmlSaxLocator
	{
		/// <summary> Return the column number where the current event ends.
		/// 
		/// <p>This is the column number of the end of the
		/// text that caused the event; note that when we're
		/// looking at an ignorable whitespace event to tell
		/// us about &lt;SPACE&gt; &lt;TAB&gt; &lt;NEWLINE&gt; and &lt;CR&gt; that is, the single character in that event,
		/// this is a feature in Java, because for example &lt;SPACE&gt; causes for stting the column to 1, and it's not
		/// reset until you either hit char information or another non-newline whitespace character sequence and the
		/// event to report this is a characters event, unlike in other cases where the character reported is actually
		/// the last such character. </p>
		/// 
		/// </summary>
		/// <returns> The column number, or -1 if none is available.
		/// </returns>
		int  GetColumnNumber();
		
		
		/// <summary> Return the line number where the current event ends.
		/// 
		/// </summary>
		/// <returns> The line number, or -1 if none is available.
		/// </returns>
		int  GetLineNumber();
		// see comments for getColumnNumber...
		
		/// <summary> Return the public identifier for the current event.
		/// 
		/// </summary>
		/// <returns> A string containing the public identifier, or
		/// null if none is available.
		/// </returns>
		System.String  GetPublicId();
		
		
		/// <summary> Return the system identifier for the current event.
		/// <p> This will never be null in Java for these parsers.</p>
		/// 
		/// 
		/// </summary>
		/// <returns> A string containing the system identifier, or
		/// null if none is available.
		/// </returns>
		System.String  GetSystemId();
	}
}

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
    /// Basic interface allowing an application to intercept external entities.
    /// <p>
    /// Most SAX applications will not need to implement this interface,
    /// especially if they use the full SAX runtime parser to parse
    /// an entire document.  However, applications that need to
    /// parse a document fragment will probably need to implement this
    /// interface and register it using <code>Parser.setEntityResolver()</code>.
    /// Normally, such an application will be creating its SAX parser
    /// explicitly rather than indirectly through <code>ParserFactory</code>.
    /// </p>
	/// <p> See XmlSaxContentHandler for a more in depth summmary of how this was changed.
    /// </p>
	/// </summary>
	public interface XmlSaxEntityResolver
	{
		/// <summary> Allow an application to resolve external entities.
		/// 
		/// <p>When the runtime parser finds an external
		/// entity definition, it needs to resolve it to
		/// a {@link XmlSource XmlSource} to read the external
		/// subset; normally, it just uses the system ID (URI),
		/// but some applications may need to install a special
		/// resolver in order to, for example, look up external
		/// entities in a catalog.</p>
		/// 
		/// </summary>
		/// <param name="publicId">The public identifer of the external subset.
		/// </param>
		/// <paramref name="systemId">The URI of the external subset.
		/// </paramref>
		XmlSource ResolveEntity(System.String publicId, System.String systemId);
	}
}

/*
 * A canonicalization transform that does no work itself: getXmlTransform returns null and
 * Initialize accepts any node. Only the algorithm URI stored by the factory matters.
 */
using System.Xml;
namespace SignatureVerifier
{
	#region XmlCanonTransform

	internal class XmlCanonTransform : XmlTransform
	{
        internal XmlCanonTransform() : base()
        { 
		}

		#region Implementación del Método Abstracto
		
		public override XmlOutputTransform getXmlTransform( XmlOutputTransform xnl)
		{
			return null;
		}

		protected override bool Initialize(XmlNode xmlNode, XmlReference xmlReference)
		{
			return true;
		}
		#endregion
	}

	#endregion
}

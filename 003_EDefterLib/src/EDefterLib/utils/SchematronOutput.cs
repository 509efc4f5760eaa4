using System.Xml.Serialization;

namespace SchematronOutput
{
    /// <summary>
    /// The parts of an SVRL (schematron validation report) the schematron validator reads, after it has nested each
    /// fired-rule under its active-pattern and each failed-assert under its fired-rule.
    /// </summary>
    [XmlRoot("schematron-output", Namespace = Ns)]
    public class schematronoutput
    {
        internal const string Ns = "http://purl.oclc.org/dsdl/svrl";

        [XmlElement("active-pattern", Namespace = Ns)]
        public activepattern[] activepattern { get; set; }
    }

    public class activepattern
    {
        [XmlElement("fired-rule", Namespace = schematronoutput.Ns)]
        public firedrule[] firedrule { get; set; }
    }

    public class firedrule
    {
        [XmlElement("failed-assert", Namespace = schematronoutput.Ns)]
        public failedassert[] failedassert { get; set; }
    }

    public class failedassert
    {
        [XmlAttribute]
        public string location { get; set; }

        [XmlElement(Namespace = schematronoutput.Ns)]
        public string text { get; set; }
    }
}

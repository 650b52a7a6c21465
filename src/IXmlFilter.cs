/*
 * Two XmlElement predicates, one for matching elements and one for ignoring them.
 */
using System.Xml;

public interface IXmlFilter {
    bool IsMatchingElement(XmlElement element);
    bool IsIgnoredElement(XmlElement element);
}

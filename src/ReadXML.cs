using System.Xml;
using UnityEngine;

//Đọc dữ liệu XML trong Resources//
public class ReadXML {

    XmlNode data;

    // index -1 keeps the root element, otherwise that child of the root.
    public ReadXML(string path, int index) {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(Resources.Load<TextAsset>(path).text);
        data = index < 0 ? doc.DocumentElement : doc.DocumentElement.ChildNodes[index];
    }

    public XmlNode getDataByIndex(int index) {
        return data.ChildNodes[index];
    }
}

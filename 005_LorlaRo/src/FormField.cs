/*
 * One request field: a key with a string value, or a JSON node, or raw bytes with a file name and
 * MIME type when isData is set. When a JSON body is built, a non-empty field wins over node.
 */
using Newtonsoft.Json.Linq;
using SimpleJSON;

[System.Serializable]
public struct FormField
{
    public string fieldKey;
    public string field;

    public JSONNode node;
    
    public bool isData;
    public byte[] data;
    public string fileName;
    public string mimeType;

    public FormField(string fieldKey, string field, bool isData = false, byte[] data = null, string fileName = null, string mimeType = null, JSONNode node = null)
    {
        this.fieldKey = fieldKey;
        this.field = field;
        this.isData = isData;
        this.data = data;
        this.fileName = fileName;
        this.mimeType = mimeType;
        this.node = node;
    }
}

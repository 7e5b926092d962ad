/// <summary>
/// One string key and value pair plus a doEncrypt flag; nothing here encrypts.
/// </summary>
public class FormDataEntry
{
    public string key;
    public string value;
    public bool doEncrypt;
}

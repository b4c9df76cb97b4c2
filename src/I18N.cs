/*
 * Holds one localized text entry, keyed by Code, with the text and a font asset ID for each
 * language. The constructor folds the four per-language arguments into two dictionaries keyed
 * "Chinese" and "English", so ContentSet["English"] returns Content_English. Any other language
 * key throws KeyNotFoundException. A null Code becomes the empty primary key.
 */
using System.Collections.Generic;
public class I18N:ARecord
{
    public string Code
    {
        get
        {
            return (string)datas["Code"];
        }
    }
    public Dictionary<string,string> ContentSet
    {
        get
        {
            return (Dictionary<string,string>)datas["ContentSet"];
        }
    }
    public Dictionary<string,string> FontAssetIDSet
    {
        get
        {
            return (Dictionary<string,string>)datas["FontAssetIDSet"];
        }
    }
    public I18N(string Code, string Content_Chinese, string Content_English, string FontAssetID_Chinese, string FontAssetID_English)
    {
        var ContentSet_ =new Dictionary<string,string>();
        datas["ContentSet"]= ContentSet_;
        var FontAssetIDSet_ =new Dictionary<string,string>();
        datas["FontAssetIDSet"]= FontAssetIDSet_;
        datas["Code"] = Code;
        ContentSet_["Chinese"]= Content_Chinese;
        ContentSet_["English"]= Content_English;
        FontAssetIDSet_["Chinese"]= FontAssetID_Chinese;
        FontAssetIDSet_["English"]= FontAssetID_English;
    }
    public string GetPrimaryKey()
    {
        return Code ?? "";
    }
}

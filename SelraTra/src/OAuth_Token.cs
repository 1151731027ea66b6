/*
 * Holds the token values returned after OAuth authorization, all as strings including expires_in,
 * in the shape JsonHelper reads and writes.
 */
using System.Runtime.Serialization;

/// <summary>
/// OAuth授权后的Token
/// </summary>
[DataContract]
public class OAuth_Token
{
    /// <summary>
    /// These public fields carry no DataMember, so the serializer skips them; JSON keys come only
    /// from the property names below.
    /// </summary>
    public string _access_token;

    public string _expires_in;

    public string _refresh_token;

    public string _openid;

    public string _scope;

    [DataMember]
    public string access_token
    {
        get { return _access_token; }
        set { _access_token = value; }
    }

    [DataMember]
    public string expires_in
    {
        get { return _expires_in; }
        set { _expires_in = value; }
    }
    [DataMember]
    public string refresh_token
    {
        get { return _refresh_token; }
        set { _refresh_token = value; }
    }
    [DataMember]
    public string openid
    {
        get { return _openid; }
        set { _openid = value; }
    }
    [DataMember]
    public string scope
    {
        get { return _scope; }
        set { _scope = value; }
    }
}

/*
 * Holds one VIP tier read from a UJObject. LoadFromUJObject copies the plain fields and hands the
 * privlege string to AnalysisArivlegeStr. That method turns the string into an ordered list of
 * (id, (left of '$', right of '$')) pairs, which is exposed through Privleges.
 */
using System;
using System.Collections.Generic;
using UJNet.Data;


public class ShopVipItemData
{
    //"vid","vname","desc","costcash","durtime","cvid","cid","expire","cretime","privlege"
//privlege："1@550$3&2@2$5&6@3$x",表示为“1:xx;2:xx;6:xx”    
    private int vid;
    private string vname;
    private string desc;
    private int costCash;
    private int durtime;
    private List<KeyValuePair<int, KeyValuePair<string, string>>> privleges;
    private long cvid;
    private long cid;
    private long expire;
    private long cretime;

    public void LoadFromUJObject(UJObject param)
    {
		
        this.vid = param.GetInt("vid");
        this.vname = param.GetUtfString("vname");
        this.desc = param.GetUtfString("desc");
        this.costCash = param.GetInt("costcash");
        this.durtime = param.GetInt("durtime");
        this.cvid = param.GetLong("cvid");
        this.cid = param.GetLong("cid");
        this.expire = param.GetLong("expire");
        this.cretime = param.GetLong("cretime");
        string pStr = param.GetUtfString("privlege");
        this.privleges = AnalysisArivlegeStr(pStr);
    }

    public List<KeyValuePair<int, KeyValuePair<string, string>>> AnalysisArivlegeStr(string privlegeStr)
    {
        List<KeyValuePair<int, KeyValuePair<string, string>>> list =
            new List<KeyValuePair<int, KeyValuePair<string, string>>>();

        // A null string gives an empty list, but an empty string does not: Split yields one empty
        // entry, which becomes (0, ("", "")).
        if (privlegeStr == null)
        {
            return list;
        }

        // Entries are separated by '&' and keep their order. Empty pieces from a doubled '&' are
        // not removed.
        string[] privleges = privlegeStr.Split(new char[] { '&' });

        for (int i = 0; i < privleges.Length; i++)
        {
            KeyValuePair<int, KeyValuePair<string, string>> pair;
            KeyValuePair<string, string> kv;

            int index = privleges[i].IndexOf('@');
            // An entry with no '@' is kept with its position i as the id and empty strings, so
            // that id can match a real one.
            if (index == -1)
            {
                kv = new KeyValuePair<string, string>("", "");
                pair = new KeyValuePair<int, KeyValuePair<string, string>>(i, kv);

            }
            else
            {

                // For "1@550$3": index is 1, privId is 1, subString is "550$3" and splitIndex is
                // 3, giving (1, ("550", "3")). The id must parse as an int, and an entry with '@'
                // must also hold '$', because splitIndex -1 makes Substring(0, -1) throw.
                int privId = int.Parse(privleges[i].Substring(0, index));
                string subString = privleges[i].Substring(index + 1, privleges[i].Length - index - 1);
                int splitIndex = subString.IndexOf('$');

                kv = new KeyValuePair<string, string>(subString.Substring(0, splitIndex),
                    subString.Substring(splitIndex + 1, subString.Length - splitIndex - 1));

                pair = new KeyValuePair<int, KeyValuePair<string, string>>(privId, kv);
            }
            list.Add(pair);

        }

        return list;
    }

    public long Cid
    {
        get { return this.cid; }
    }

    public int CostCash
    {
        get { return this.costCash; }
    }

    public long Cretime
    {
        get { return this.cretime; }
    }

    public long Cvid
    {
        get { return this.cvid; }
    }

    public string Desc
    {
        get { return this.desc; }
    }

    public int Durtime
    {
        get { return this.durtime; }
    }

    public long Expire
    {
        get { return this.expire; }
    }

    public int Vid
    {
        get { return this.vid; }
    }

    public string Vname
    {
        get { return this.vname; }
    }

    public List<KeyValuePair<int, KeyValuePair<string, string>>> Privleges
    {
        get { return this.privleges; }
    }
}

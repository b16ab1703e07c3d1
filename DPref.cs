/*
 * A small key=value settings store kept in memory and mirrored to a text file under
 * DSys.CachePath. The constructor creates the directory if needed and loads the file. Each setter
 * lowercases the name, and any change rewrites the whole file through Save. The getters look up
 * the lowercased name and return the default when it is absent.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

public class DPref
{
    private string path = string.Empty;
    private Dictionary<string, string> data = new Dictionary<string, string>();

    public DPref(string file_)
    {
        path = DSys.CachePath + "/" + file_;
        if (!Directory.Exists(Path.GetDirectoryName(path)))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
        }
        if (File.Exists(path))
        {
            StreamReader sr = new StreamReader(path);
            while (!sr.EndOfStream)
            {
                string line = sr.ReadLine();
                // Splits at the first '=', so a line such as volume=0.5=x gives key volume and
                // value 0.5=x; lines without '=' are skipped, and a key repeated in the file makes
                // Dictionary.Add throw.
                int i = line.IndexOf("=");
                if (i > -1)
                {
                    data.Add(line.Substring(0, i), line.Substring(i + 1));
                }
            }
            sr.Close();
        }
    }

    public void Save()
    {
        StreamWriter sw = new StreamWriter(path);
        foreach (var v in data)
        {
            sw.WriteLine(v.Key + "=" + v.Value);
        }
        sw.Close();
    }

    public bool Contains(string name_)
    {
        return data.ContainsKey(name_.ToLower());
    }

    public void SetString(string name_, string value_)
    {
        if (data.ContainsKey(name_.ToLower()))
        {
            // An unchanged value skips the file write.
            if(data[name_.ToLower()] != value_)
            {
                data[name_.ToLower()] = value_;
                Save();
            }
        }
        else
        {
            data.Add(name_.ToLower(), value_);
            Save();
        }
    }
    public void SetInt(string name_, int value_)
    {
        SetString(name_, value_.ToString());
    }
    public void SetFloat(string name_, float value_)
    {
        // The invariant culture keeps the decimal point a dot, so GetFloat parses the value back
        // the same way.
        SetString(name_, value_.ToString(CultureInfo.InvariantCulture));
    }
    public void SetBool(string name_, bool value_)
    {
        SetString(name_, value_.ToString());
    }

    public string GetString(string name_, string default_ = null)
    {
        return (Contains(name_) ? data[name_.ToLower()] : default_);
    }
    public int GetInt(string name_, int default_ = 0)
    {
        // int.Parse throws if the stored text is not an integer.
        return (Contains(name_) ? int.Parse(data[name_.ToLower()]) : default_);
    }
    public float GetFloat(string name_, float default_ = 0)
    {
        return (Contains(name_) ? float.Parse(data[name_.ToLower()], CultureInfo.InvariantCulture) : default_);
    }
    public bool GetBool(string name_, bool default_ = false)
    {
        return (Contains(name_) ? bool.Parse(data[name_.ToLower()]) : default_);
    }
}

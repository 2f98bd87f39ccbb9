/*
 * Reads a text file line by line into relative asset paths under "Assets/". Callers get them
 * through ToArray and FileCount.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Asset packer config.
/// </summary>
public class AssetsPackerConfig
{
    private List<string> filelist = new List<string>();
    public AssetsPackerConfig(string path)
    {
        FileStream f = new FileStream(path, FileMode.Open, FileAccess.Read);
        StreamReader sr = new StreamReader(f);

        int count = 0;
        // Peek is -1 at end of stream, so the loop stops after the last line.
        while (sr.Peek() > 0)
        {
            // Each line is prefixed as-is; blank lines become "Assets/" entries.
            filelist.Add("Assets/" + sr.ReadLine());
            count++;
        }
        sr.Close();
    }

    public string[] ToArray()
    {
        return filelist.ToArray();
    }

    public int FileCount
    {
        get
        {
            return filelist.Count;
        }
    }
}

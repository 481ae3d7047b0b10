/*
 * Supplies build metadata to the build pipeline: a short git hash, the executing assembly's
 * version and a local build timestamp. The class can be created as a settings asset from the Unity
 * menu. Both headless-build hooks are empty.
 */
using BuildManager;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Debug = UnityEngine.Debug;

[CreateAssetMenu(fileName = "BuildManagerAdapter", menuName = "Settings/BuildManagerAdapter", order = 0)]
public class BuildManagerAdapter : CustomAdapter
{
    public const string EXPECTED_PATH = "Settings/BuildManagerAdapter";
    
    public override void AfterHeadlessBuild()
    { }

    public override void BeforeHeadlessBuild()
    { }

    public override string CreateGitHash()
    {
        // Stays empty when the HEAD file is missing or has no line with a second space-separated
        // field.
        string hash = "";

        string gitHeadPath = BuildManagerRuntimeSettings.Instance.GitHeadPath;

        if(File.Exists(gitHeadPath))
        {
            string[] head = File.ReadAllLines(gitHeadPath);
            if(head != null && head.Length > 0)
            {
                // Only the last line of the HEAD file is read, and its second space-separated
                // field is taken as the commit hash.
                string[] lastLine = head[head.Length - 1].Split(' ');
                if(lastLine != null && lastLine.Length > 1)
                {
                    // Takes the first nine characters, so the field must be at least nine
                    // characters long.
                    hash = lastLine[1].Substring(0, 9);
                }
            }
        }
        else
        {
            Debug.LogWarning("Unable to extract GitHash at Path " + gitHeadPath);
        }
        return hash;
    }

    public override string CreateVersionCode()
    {
        return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
    }

    public override string CreateBuildTimestamp()
    {
        // Reads DateTime.Now twice in local time and culture, giving a result such as "<short
        // date> | <short time>".
        return System.DateTime.Now.ToShortDateString() + " | " + System.DateTime.Now.ToShortTimeString();
    }
}

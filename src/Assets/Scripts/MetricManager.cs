/*
 * Collects platform fall and reach counts in two static text buffers that survive scene loads, and
 * writes them to a timestamped text file when the application quits. Callers add a level heading
 * with a SetLevelName method, then a table with the matching WriteFromArray method. On quit the
 * buffers are joined into one report, their newlines are converted to the platform's, and the
 * report is saved under a relative file name.
 */
using System.IO;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;


public class MetricManager : MonoBehaviour
{

    /// <summary>
    /// The buffers are only ever appended to, so the file holds every level recorded in the
    /// session, in call order.
    /// </summary>
    static string m_metric1PlatformFall = "";
    static string m_metric2PlatformReach = "";


    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    public static void SetLevelNamePlatformFall(string name)
    {
        m_metric1PlatformFall = m_metric1PlatformFall + "\n" + name + "\n------\n";
    }

    public static void SetLevelNamePlatformReach(string name)
    {
        m_metric2PlatformReach = m_metric2PlatformReach + "\n" + name + "\n------\n";
    }


    /// <summary>
    /// platforms and count are parallel arrays: count[i] belongs to platforms[i], so count must be
    /// at least as long. Each platform needs a parent transform, or the parent name lookup throws.
    /// </summary>
    public static void WriteFromArrayPlatformFall(GameObject[] platforms, int[] count)
    {
        m_metric1PlatformFall += "Platforms player fell from\n-----\n";
        for(int i = 0; i < platforms.Length; i++)
        {
            m_metric1PlatformFall += "Platform name: " + platforms[i].gameObject.name + " | Parent group: " + platforms[i].transform.parent.name + " | Count: " + count[i] + "\n";
        }
        m_metric1PlatformFall += "\n";
    }

    public static void WriteFromArrayPlatformReach(GameObject[] platforms, int[] count)
    {
        m_metric2PlatformReach += "Platforms player was trying to reach\n-----\n";
        for (int i = 0; i < platforms.Length; i++)
        {
            m_metric2PlatformReach += "Platform name: " + platforms[i].gameObject.name + " | Parent group: " + platforms[i].transform.parent.name + " | Count: " + count[i] + "\n";
        }
        m_metric2PlatformReach += "\n";
    }



    private string ConvertMetricsToStringRepresentation()
    {

        string stringToWrite = "Here are my metrics:\n" + m_metric1PlatformFall + "\n" + m_metric2PlatformReach + "\n";

        return stringToWrite;
    }

    private string CreateUniqueFileName()
    {
        // DateTime.ToString follows the current culture. Slashes and colons become underscores and
        // spaces become triple underscores, so the stamp can be used in a file name. Names are
        // distinct only to the second.
        string dateTime = System.DateTime.Now.ToString();
        // clean up the filename
        dateTime = dateTime.Replace("/", "_");
        dateTime = dateTime.Replace(":", "_");
        dateTime = dateTime.Replace(" ", "___");

        return "YourGameName_metrics_" + dateTime + ".txt";
    }

    private void WriteMetricsToFile()
    {
        string output = "Report generated on " + DateTime.Now + "\n\n";

        // create one big string that contains all the data you want to write

        output += "Total Report:\n";
        output += ConvertMetricsToStringRepresentation();

        // OK, let us replace each \n that we have with Enviroment.NewLine.
        // This allows us to format the output file equally in Windows, Mac, Linux.
        output = output.Replace("\n", Environment.NewLine);

        // A relative path, so the file lands in the process's current working directory.
        System.IO.File.WriteAllText(CreateUniqueFileName(), output);
    }

    /// <summary>
    /// This object is kept across scene loads, so one report covering everything gathered is
    /// written at quit.
    /// </summary>
    private void OnApplicationQuit()
    {

        WriteMetricsToFile();
    }

}

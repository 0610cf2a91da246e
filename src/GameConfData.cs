/*
 * Holds app settings in a lazy singleton read from a binary "config" TextAsset in Resources. The
 * first access to Instance creates the object and reads the file, and later accesses return the
 * cached one. Read takes fourteen length-prefixed strings in a fixed order, so the asset must be
 * written in that same order. Outside play mode, or when the asset is missing, every field keeps
 * its empty default.
 */
using UnityEngine;
using System.IO;

class GameConfData
{
    public string m_AppName = string.Empty;
    public string m_BundleIdentifier = string.Empty;

    public string m_FB_App_Id = string.Empty;
    public string m_FB_Namespace = string.Empty;

    public string m_GooglaAnaliticsID = string.Empty;

    public string m_BundleVersion = string.Empty;
    public string m_BundleVersionCode = string.Empty;

    public string m_Public_key = string.Empty;
    public string m_Play_id = string.Empty;
    public string m_Play_rating_id = string.Empty;
    public string m_ChartboostAppId = string.Empty;
    public string m_ChartboostAppSignature = string.Empty;
    public string m_PushwoodAppId = string.Empty;
    public string m_PushwoodProjectId = string.Empty;

    /// <summary>
    /// This is not read from the config asset but built together with the object. World takes its
    /// price manager from here.
    /// </summary>
    public PriceManager m_priceManager = new PriceManager();

    private static GameConfData m_Instance = null;

    public static GameConfData Instance
    {
        get 
        { 
            // The instance is assigned before Read runs. A missing config therefore still leaves a
            // cached instance holding empty strings.
            if (m_Instance != null)
                return m_Instance;

            m_Instance = new GameConfData();
            m_Instance.Read();
            return m_Instance;
        }
    }

    private void Read()
    {
        TextAsset binAsset = null;
        // In the editor outside play mode, nothing is loaded.
        if (Application.isPlaying)
        {
            binAsset = Resources.Load("config", typeof (TextAsset)) as TextAsset;
            if (binAsset != null)
            {
                using (MemoryStream memStream = new MemoryStream(binAsset.bytes))
                {
                    // BinaryReader.ReadString reads a 7-bit encoded length followed by UTF-8
                    // bytes, which matches BinaryWriter.Write(string). Reordering the reads would
                    // shift every value.
                    using (BinaryReader binReader = new BinaryReader(memStream))
                    {
                        //conf setings
                        m_AppName = binReader.ReadString();
                        m_BundleIdentifier = binReader.ReadString();

                        m_FB_App_Id = binReader.ReadString();
                        m_FB_Namespace = binReader.ReadString();

                        m_GooglaAnaliticsID = binReader.ReadString();

                        m_BundleVersion = binReader.ReadString();
                        m_BundleVersionCode = binReader.ReadString();

                        m_Public_key = binReader.ReadString();
                        m_Play_id = binReader.ReadString();
                        m_Play_rating_id = binReader.ReadString();
						m_ChartboostAppId = binReader.ReadString();
						m_ChartboostAppSignature = binReader.ReadString();
						m_PushwoodAppId = binReader.ReadString();
						m_PushwoodProjectId = binReader.ReadString();
                    }
                }        
            }
            else
            {
                // A missing asset is only logged, and the fields stay empty.
                Debug.Log("------------------------->>> config==null!!!");
            }
        }
    }
}

/*
 * Persists SaveData as a binary file under Application.persistentDataPath: total length, then max
 * score. LoadData creates a zeroed file first if none exists, then reads it. SaveProgress loads
 * the data, adds to the totals and rewrites the whole file. Both loading and beating the best
 * score post to the leaderboard.
 */
using UnityEngine;
using System.IO;

public class SaveSystem : MonoBehaviour
{

    public void ResetSaveData()
    {
        SaveData data = new SaveData();
        // FileMode.Create truncates an existing file, so both fields are reset to zero.
        Stream stream = new FileStream(Application.persistentDataPath + "/SwingKingSave", FileMode.Create);
        WriteData(stream, data);

        stream.Close();
    }

    public void SaveProgress(int score, int lenght)
    {
        // Get Save File
        SaveData data = LoadData();

        // A negative score leaves the data unchanged, but the file is still rewritten.
        if (score >= 0)
        {
            // Update lenght and score
            data.totalLength += lenght;

            if (score > data.maxScore)
            {
                data.maxScore = score;
                FindObjectOfType<PlayGamesController>().PostToLeaderboard(data.maxScore);
            }

        }

        Stream stream = new FileStream(Application.persistentDataPath + "/SwingKingSave", FileMode.Create);

        WriteData(stream, data);

        stream.Close();

    }

    public SaveData LoadData()
    {
        string filePath = Application.persistentDataPath + "/SwingKingSave";
        if (!File.Exists(filePath))
        {
            ResetSaveData();
        }

        Stream stream = new FileStream(filePath, FileMode.Open);

        SaveData data = new SaveData();
        if (File.Exists(filePath))
        {
            Debug.Log("Did find!");
            data = ReadData(stream);
            FindObjectOfType<PlayGamesController>().PostToLeaderboard(data.maxScore);
        }
        else
        {
            Debug.Log("Did not find!");
        }
        stream.Close();

        return data;
    }

    private void WriteData(Stream stream, SaveData data)
    {
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(data.totalLength);
        writer.Write(data.maxScore);
        writer.Flush();
    }

    private SaveData ReadData(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        SaveData data = new SaveData();
        // Fields are read in the same order WriteData writes them.
        data.totalLength = reader.ReadInt32();
        data.maxScore = reader.ReadInt32();
        return data;
    }

}

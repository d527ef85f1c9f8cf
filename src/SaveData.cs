/*
 * Holds the total length and the best score, which SaveSystem writes as two 32-bit integers.
 */
using System;

[Serializable]
public class SaveData
{
    public int totalLength { get; set; }
    public int maxScore { get; set; }
}

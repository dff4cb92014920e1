/// <summary>
/// Record of one song's author, title, fragment and file name; the constructor stores levelIndex as
/// SongIndex.
/// </summary>
public class SongData
{
    public string AuthorName;
    public string SongName;
    public string SongFragment;
    public string FileName;
    public int GalaxyIndex;
    public int SongIndex;

    public SongData(int galaxyIndex, int levelIndex)
    {
        GalaxyIndex = galaxyIndex;
        SongIndex = levelIndex;
    }
}

using Assets.Scripts.Common;

/// <summary>
/// A main menu button that stands for one chapter.
/// </summary>
public interface IChapter
{
    ChapterId GetChapterId();
}

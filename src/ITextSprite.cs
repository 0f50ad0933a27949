/// <summary>
/// A sprite that draws its text into its own texture.
/// </summary>
public interface ITextSprite
{
    string Text { get; set; }
}

/// <summary>
/// A serializable holder of one message. GameEvents keeps these in GiftyTimes.
/// </summary>
[System.Serializable]
public class Gifty
{
	public string Message;
}

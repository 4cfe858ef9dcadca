public enum eChunkType
{
	Normal,
	Gifty
}

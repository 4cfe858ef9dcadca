public enum eProps
{
	Birds,
	Worms,
	Butterfly,
	Waterfall
}

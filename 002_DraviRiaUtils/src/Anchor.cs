/*
 * Which of nine bounds points a node's position marks.
 */
namespace DraviRia.Utils
{
	public enum Anchor
	{
		TopLeft,
		TopCenter,
		TopRight,
		CenterLeft,
		Center,
		CenterRight,
		BottomLeft,
		BottomCenter,
		BottomRight
	}
}

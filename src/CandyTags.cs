/*
 * Tags each candy with a color and a simple or striped type.
 */
using UnityEngine;

public class CandyTags : MonoBehaviour
{
	public enum _COLOR
	{
		P_YELLOW,
		P_RED,
		P_GREEN,
		P_ORANGE,
		P_PURPLE,
		P_ANYCOLOR,
		P_NONE
	}
	public enum TYPE
	{
		JB_SIMPLE,
		JB_STRIPED,
	}

	public _COLOR myColor;
	public TYPE CANDY_TYPE;
}

/*
 * Turns a positive integer into English ordinal words using only its hundreds, tens and ones
 * digits, so 1005 gives "fifth"; zero and negative values give "zeroth".
 */
using UnityEngine;

public class ordinalNumberGenerator
{
    protected static string[] onestrings = new string[] { "", "first", "second", "third", "fourth", "fifth", "sixth", "seventh", "eighth", "ninth" };
    protected static string[] tenstrings = new string[] { "", "ten", "twen", "thir", "four", "fif", "six", "seven", "eigh", "nine" };
    protected static string[] hundredstrings = new string[] { "", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };
	
	public static string fromInt(int i)
	{
		string s = "";
		if (i <= 0)
		{
			return "zeroth";
		}
		
	
		int ones = i % 10;
	    // i/10 is already integer division, so Floor leaves the value unchanged.
	    int tenners = (int)(Mathf.Floor(i/10)) % 10;
		int hundreds= (int)(Mathf.Floor(i/100))%10;
		
		//hundreds
		if (hundreds > 0)
		{
			s+= hundredstrings[hundreds] + " hundred and ";
		}
		
		//tens
		if (ones == 0 && tenners == 1)
		{
			s+= tenstrings[tenners] + "th";
		}
		// A whole ten ends in "tieth", with "for" swapped in for 40 to give "fortieth"; 10 gets
		// "tenth" from the case just above.
		if (ones == 0 && tenners > 1)
		{
			s+= (tenners == 4 ? "for" : tenstrings[tenners]) + "tieth";
		}
		if (ones > 0 && tenners > 1)
		{
			// Tens followed by a non-zero ones digit give a cardinal prefix, so 23 gives "twenty
			// third".
			s+= (tenners == 4 ? "for" : tenstrings[tenners]) + "ty ";	
		}
		
		if (tenners == 1 && ones == 1)
		{
			s+= "eleventh";	
		}
		else if (tenners == 1 && ones == 2)
		{
			s+= "twelfth";	
		}
		else if (tenners == 1 && ones >= 3)
		{
			// Teens reuse the tens stems: 13 gives "thirteenth" and 15 gives "fifteenth".
			s+= tenstrings[ones]+"teenth";
		}
		else
		{
			s+= onestrings[ones];
		}
		return s;
	}
	
}

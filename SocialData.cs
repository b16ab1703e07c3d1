// Texts and links for invites, tweets and wall posts. None may contain ';', which separates the
// fields of a plugin call.
public static class SocialData
{
	public static string FacebookAppPage = "http://www.example.com/kartgame";

	public static string GetFacebookInviteHeader()
	{
		return "Race with me!";
	}

	public static string GetFacebookInviteText()
	{
		return "I'm racing karts and pulling stunts. Come and try to beat my score!";
	}

	public static string GetMailInviteHeader()
	{
		return "Race with me!";
	}

	public static string GetMailInviteText()
	{
		return "I'm racing karts and pulling stunts. Come and try to beat my score: " + FacebookAppPage;
	}

	public static string GetTweetInviteText()
	{
		return "Racing karts and pulling stunts. Can you beat my score? " + FacebookAppPage;
	}

	// The picture of a wall post is a link to an image on the game's page.
	public static string GetPassingImagePath()
	{
		return FacebookAppPage + "/images/passing.png";
	}

	// rank 1 to 3 for the medals, 0 for the global tournament
	public static string GetVictoryImagePath(int rank)
	{
		return FacebookAppPage + "/images/victory" + rank + ".png";
	}

	// 1 -> "1st", 2 -> "2nd", 3 -> "3rd", 4 -> "4th", 11 -> "11th", 21 -> "21st"
	public static string AddOrdinal(int number)
	{
		if (number % 100 >= 11 && number % 100 <= 13)
		{
			return number + "th";
		}
		switch (number % 10)
		{
			case 1:
				return number + "st";
			case 2:
				return number + "nd";
			case 3:
				return number + "rd";
			default:
				return number + "th";
		}
	}
}

/*
 * Plays the dialog as a player would: Space while facing the NPC opens it, the Responses buttons
 * pick answers, and hold and wait run frames for movement and scrolling speech. The asserts read
 * the NPC speech from the screen and the response rows from the layout object's children, the
 * first of which is the inactive template.
 */
using Xunit;

public class SpeakeasyTests
{
	const string Speech = "Speakeasy/Dialog/NpcSpeech";

	[Fact]
	public void SpaceFacingTheNpcOpensItsInsertionNode()
	{
		Host host = Scene.New();
		host.npc.GetComponent<Speakeasy_NPC>().insertionNode = "WHO";
		host.Act("key Space");
		Assert.NotNull(host.Shows(Speech));
		Assert.Equal("WHO", host.speakeasy.currentNode.nodeName);
	}

	[Fact]
	public void NothingOpensFacingAwayTooFarOrWithTheConsoleOpen()
	{
		Host host = Scene.New();
		// Horizontal 1 for a second turns the player 60 degrees away. Vertical -1 for two seconds
		// backs the player to z = -2, five units from the NPC, and the later Vertical 1 2 walks
		// back to the origin.
		host.Act("hold Horizontal 1 1", "key Space");
		Assert.Null(host.Shows(Speech));
		host.Act("hold Horizontal -1 1", "hold Vertical -1 2", "key Space");
		Assert.Null(host.Shows(Speech));
		host.Act("hold Vertical 1 2", "key BackQuote", "key Space");
		Assert.Null(host.Shows(Speech));
		host.Act("key BackQuote", "key Space");
		Assert.NotNull(host.Shows(Speech));
	}

	[Fact]
	public void SpeechScrollsInACharacterAtATimeToTheWholeText()
	{
		Host host = Scene.New();
		host.Act("key Space");
		string shown = string.Empty;
		// Each wait of 0.0167 seconds is one frame, so the speech may grow by at most one
		// character per frame.
		for (int frame = 0; frame < 200; frame++)
		{
			host.Act("wait 0.0167");
			string now = host.Shows(Speech);
			Assert.StartsWith(now, "Evening, stranger.");
			Assert.InRange(now.Length - shown.Length, 0, 1);
			shown = now;
		}
		Assert.Equal("Evening, stranger.", shown);
		// a response picked while the speech scrolls starts the next speech from its first character.
		host.Act("click Responses/0", "wait 2.5", "click Responses/0", "wait 0.2");
		Assert.Equal("E", host.Shows(Speech));
		host.Act("wait 3");
		Assert.Equal("Evening, stranger.", host.Shows(Speech));
	}

	[Fact]
	public void ResponsesShowByRequirementRunTheirCodeAndLeadOn()
	{
		Host host = Scene.New();
		host.Act("key Space");
		Assert.Equal(new[] { "Response", "0", "1", "3" }, Scene.Children(host.speakeasy.playerResponseLayoutObject));
		Assert.False(host.speakeasy.playerResponseDefault.activeSelf);
		host.Act("click Responses/1");
		Assert.Equal(new[] { "Response", "0", "1", "2", "3" }, Scene.Children(host.speakeasy.playerResponseLayoutObject));
		host.Act("click Responses/2", "wait 3");
		Assert.Equal("Just a face on a quad.", host.Shows(Speech));
		Assert.Equal(new[] { "Response", "0" }, Scene.Children(host.speakeasy.playerResponseLayoutObject));
		host.Act("click Responses/0", "click Responses/3");
		Assert.Null(host.Shows(Speech));
	}

	[Fact]
	public void WalksAndTurnsOnlyWithTheConsoleAndDialogClosed()
	{
		Host host = Scene.New();
		host.Act("hold Vertical 1 1");
		// Axis 1 held for a second moves the player one unit forward or turns it 60 degrees.
		Assert.Equal("(0.00, 0.00, 1.00) facing 0.0", host.Shows("Player"));
		host.Act("hold Horizontal 1 1");
		Assert.Equal("(0.00, 0.00, 1.00) facing 60.0", host.Shows("Player"));
		host.Act("hold Horizontal -1 1", "key Space", "hold Vertical 1 1", "hold Horizontal 1 1");
		Assert.Equal("(0.00, 0.00, 1.00) facing 0.0", host.Shows("Player"));
		host.Act("click Responses/3", "key BackQuote", "hold Vertical 1 1", "hold Horizontal 1 1");
		Assert.Equal("(0.00, 0.00, 1.00) facing 0.0", host.Shows("Player"));
	}

	[Fact]
	public void NpcQuadTurnsLevelToFaceTheCamera()
	{
		Host host = Scene.New();
		// The player turns 90 degrees in 1.5 seconds and walks to (3, 0, 0), while the NPC keeps
		// its place and only its heading changes.
		host.Act("hold Horizontal 1 1.5", "hold Vertical 1 3");
		Assert.Equal("(0.00, 0.00, 3.00) facing 315.0", host.Shows("NPC"));
	}
}

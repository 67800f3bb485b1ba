/*
 * Drives the console through the host's actions and checks what the screen shows at its output and
 * input paths. Answer types a command, which also presses Return, and keeps the last line of
 * output, so each assert sees only the reply to that command. Every case starts on a fresh scene
 * from Scene.New.
 */
using Xunit;

public class ConsoleTests
{
	const string Output = "Console/Readout/Output";
	const string CommandLine = "Console/Readout/Input";
	const string ExampleAnswer = "your execution message here. Alternativly, you can call a method that returns a string.";

	static string Answer(Host host, string command)
	{
		host.Act("type " + command);
		string[] lines = host.Shows(Output).Split('\n');
		return lines[lines.Length - 1];
	}

	[Fact]
	public void OpensOnBackQuoteAndAnswersTypedCommands()
	{
		Host host = Scene.New();
		Assert.Null(host.Shows(Output));
		host.Act("key BackQuote", "type exampleCommand", "type nonsense");
		Assert.Equal("Welcome! Please enter commands\nexampleCommand\n" + ExampleAnswer + "\nnonsense\nno command found", host.Shows(Output));
		host.Act("type clear");
		// After clear, the output is present but empty; only closing the console removes it from
		// the screen, because Screen lists active objects only.
		Assert.Equal("", host.Shows(Output));
		host.Act("key BackQuote");
		Assert.Null(host.Shows(Output));
	}

	[Fact]
	public void PasswordRefusesEveryCommandUntilTyped()
	{
		Host host = Scene.New("sesame");
		host.Act("key BackQuote");
		Assert.Equal("You have no power here.", Answer(host, "exampleCommand"));
		Assert.Equal("You have no power here.", Answer(host, "questToken one"));
		Assert.Equal("Password accepted. Welcome!", Answer(host, "sesame"));
		Assert.Equal(ExampleAnswer, Answer(host, "exampleCommand"));
	}

	[Fact]
	public void ArrowsWalkThroughTheLastCommands()
	{
		Host host = Scene.New();
		host.Act("key BackQuote", "type first", "type second", "type third", "key UpArrow");
		Assert.Equal("third", host.Shows(CommandLine));
		host.Act("key UpArrow", "key UpArrow");
		Assert.Equal("first", host.Shows(CommandLine));
		host.Act("key DownArrow");
		Assert.Equal("second", host.Shows(CommandLine));
		// past the oldest it starts again at the newest.
		host.Act("key UpArrow", "key UpArrow");
		Assert.Equal("third", host.Shows(CommandLine));
	}

	[Fact]
	public void QuestTokensAreAddedRemovedAndChecked()
	{
		Host host = Scene.New();
		host.Act("key BackQuote");
		Assert.Equal("true", Answer(host, "questToken one"));
		Assert.Equal("true", Answer(host, "questToken two"));
		Assert.Equal("false", Answer(host, "questToken three"));
		Assert.Equal("'three' was added to quest tokens.", Answer(host, "questToken add three"));
		Assert.Equal("true", Answer(host, "questToken three"));
		Assert.Equal("'three' was removed from quest tokens.", Answer(host, "questToken remove three"));
		Assert.Equal("false", Answer(host, "questToken three"));
		Assert.StartsWith("Quest Token system accepts", Answer(host, "questToken"));
		Assert.StartsWith("new token not found", Answer(host, "questToken add"));
		Assert.StartsWith("need a token to remove", Answer(host, "questToken remove"));
	}

	[Fact]
	public void DraggingTheHandleResizesWithinBounds()
	{
		Host host = Scene.New();
		host.Act("key BackQuote", "drag 100");
		// From the height of 300, a drag of 100 leaves 200, so the height falls as the mouse
		// rises; the drags of -1000 and 1000 show it held between 100 and 700.
		Assert.Equal("200", host.Shows("Console height"));
		host.Act("drag -1000");
		Assert.Equal("700", host.Shows("Console height"));
		host.Act("drag 1000");
		Assert.Equal("100", host.Shows("Console height"));
	}
}

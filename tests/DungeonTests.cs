using UnityEngine;
using Xunit;

public class DungeonTests
{
	[Fact]
	public void Explore()
	{
		Game game = new Game(1, 7);
		game.Do("wait 1");
		Assert.True(game.GoTo(2), game.State);
		Assert.True(game.GoTo(1), game.State);
	}
}

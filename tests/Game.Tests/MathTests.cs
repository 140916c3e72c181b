using UnityEngine;
using Xunit;

public class MathTests
{
	[Fact]
	public void reflect_turns_the_velocity_about_the_normal()
	{
		Vector2 reflected = MathHelper.reflect(new Vector2(1f, -1f), Vector2.up);
		Assert.Equal(1f, reflected.x, 4);
		Assert.Equal(1f, reflected.y, 4);
	}
}

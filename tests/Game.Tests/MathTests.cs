/*
 * Checks the 2D helpers used for ball bounces, and the rounding of negative values to multiples.
 */
using UnityEngine;
using Xunit;

public class MathTests
{
	[Fact]
	public void bounce_helpers_reflect_rotate_and_snap_to_the_nearest_axis()
	{
		// The normal (0, 2) is twice unit length, yet (1, -1) reflects to (1, 1), so the normal's
		// length does not scale the result. Values are compared to 4 decimal places.
		Vector2 reflected = MathHelper.reflect(new Vector2(1f, -1f), new Vector2(0f, 2f));
		Assert.Equal(1f, reflected.x, 4);
		Assert.Equal(1f, reflected.y, 4);

		Vector2 rotated = MathHelper.rotate(Vector2.right, Mathf.PI * 0.5f);
		Assert.Equal(0f, rotated.x, 4);
		Assert.Equal(1f, rotated.y, 4);

		// (-3, 2) snaps to the x axis, its larger part, and the tie (2, 2) goes to up. The Vector2
		// results are compared through the stub's tolerant Equals.
		Assert.Equal(Vector2.right * -1f, MathHelper.nearest_axis(new Vector2(-3f, 2f)));
		Assert.Equal(Vector2.up, MathHelper.nearest_axis(new Vector2(2f, 2f)));
	}

	[Fact]
	public void negative_values_round_up_down_and_to_the_nearest_multiple()
	{
		// -5 rounds up to 0 and down to -10. -6 is 4 from -10 and 6 from 0, so it rounds to -10.
		Assert.Equal(0, MathHelper.ceil_to_multiple(-5f, 10));
		Assert.Equal(-10, MathHelper.floor_to_multiple(-5f, 10));
		Assert.Equal(-10, MathHelper.round_to_multiple(-6f, 10));
	}
}

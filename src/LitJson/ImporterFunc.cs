using System;

namespace LitJson
{
	/// <summary>
	/// Used internally by the <see cref="JsonMapper" /> class.
	/// </summary>
	/// <param name="input">The JSON object being imported.</param>
	internal delegate Object ImporterFunc(Object input);

	/// <summary>
	/// Converts a JSON input into a value instance.
	/// Derives from <see cref="ImporterFunc" />.
	/// </summary>
	/// <typeparam name="TJson">The type of the JSON input.</typeparam>
	/// <typeparam name="TValue">The type of the value to be converted to.</typeparam>
	/// <param name="input">The JSON input to be converted.</param>
	public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
}

using System.Collections;

namespace BelmeZa
{
	/// <summary>
	/// Base interface for UIScreenAnimation components.
	/// </summary>
	public interface IUIScreenAnimation
	{
		/// <summary>
		/// Plays the intro of the animation. Must return <code>yield</code> statement.
		/// </summary>
		/// <returns>The routine as IEnumerator.</returns>
		IEnumerator PlayIntro();
		
		/// <summary>
		/// Plays the outro of the animation. Must return <code>yield</code> statement.
		/// </summary>
		/// <returns>The routine as IEnumerator.</returns>
		IEnumerator PlayOutro();
	}
}

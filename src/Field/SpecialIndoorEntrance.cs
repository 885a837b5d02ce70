using UnityEngine;

// Created for the snowball deciding to use the town hall as shelter.
namespace Field
{
	/// <summary>
	/// Fades a Snowball out when it reaches this trigger; other colliders are ignored.
	/// </summary>
	public class SpecialIndoorEntrance : MonoBehaviour
	{
		private void OnTriggerEnter2D(Collider2D collider)
		{
			var snowball = collider.GetComponent<Snowball>();
			if (snowball != null)
			{
				snowball.FadeOut();
			}
		}
	}
}

/*
 * Lists every background object kind and every theme. Each kind's name prefix matches a ThemeNames
 * member. Types_Max and Max come last, so their values equal the number of real members before
 * them and can bound loops or size arrays.
 */
using UnityEngine;

public class BackObjectsListScript : MonoBehaviour
{
	public enum Types
	{
		Forest_Bee,
		Forest_Bird,
		Forest_Butterfly,
		Forest_Fruit,
		Forest_Leaf,
		Forest_Orchid,
		Forest_Rafflesia,
		Forest_Spider,
		Forest_Worm,
		
		Sea_Crab,
		Sea_Fisherman,
		Sea_Gull,
		Sea_Iceberg,
		Sea_Mine,
		Sea_Poplavok,
		Sea_Ship,
		Sea_Storm,
		Sea_Whale,
		Sea_Yacht,
		
		Sky_Ball,
		Sky_Baloon,
		Sky_Bird,
		Sky_Derigable,
		Sky_Fly,
		Sky_Helicopter,
		Sky_Plane,
		Sky_Pterodactile,
		Sky_Stels,
		Sky_Witch,
		
		Space_Comet,
		Space_Galaxy,
		Space_Meteor,
		Space_Planet,
		Space_Rocket,
		Space_Satellite,
		Space_Sozvezdie,
		Space_Star,
		Space_Station,
		Space_Ufo,
		
		Underwater_Anchor,
		Underwater_Bubble,
		Underwater_Fish,
		Underwater_Medusa,
		Underwater_Murena,
		Underwater_Octopus,
		Underwater_Pusiri,
		Underwater_Shark,
		Underwater_Skat,
		Underwater_SphereFish,
		Underwater_Submarine,
		
		/// <summary>
		/// Forest_Seed comes after the Underwater group rather than with the other Forest entries,
		/// so a theme's kinds do not form one contiguous numeric range.
		/// </summary>
		Forest_Seed,
		
		Types_Max
	};
	
	public enum ThemeNames{
		Forest,
		Sea,
		Sky,
		Space,
		Underwater,
		Max
	}
}

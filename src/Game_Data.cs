/*
 * Holds static state shared by the build and play scenes for the life of the process. ship_parts
 * and vis are parallel grids (type and object per cell), and SetPart keeps the lists and counters
 * in step with them. The init flags make BuildController.Start set things up only once.
 */
using UnityEngine;
using System.Collections.Generic;

public class Game_Data{
	public static GameObject MODEL;
	public static BuildController.part_type[,,] ship_parts;
	public static GameObject[,,] vis;
	public static GameObject the_shield;
	public static bool ads_init=false;
	public static Color default_color,build_color;

	public static int HARDEST_LEVEL=36;
	public static bool init_parts_created=false;
	public static bool got_default_color=false;

	public static int HIGHSCORE_TRACK_POINTS=0;

	public static int LEVEL=-1;
	public static int MONEY=2000;
	public static int LIVES=2;

	/// <summary>
	/// Every placed part object, used for bulk operations such as re-enabling colliders.
	/// </summary>
	public static List<GameObject> vis_iterable=new List<GameObject>();
	public static List<GameObject> blocks_iterable=new List<GameObject>();

	public static List<GameObject> blasters=new List<GameObject>(); //keep up with them
	public static List<GameObject> blasters_hvy=new List<GameObject>();
	public static List<GameObject> blasters_bomb=new List<GameObject>();
	public static List<GameObject> thrusters_quads=new List<GameObject>(); //keep up with them
	public static List<ParticleSystem> thrusters_particles=new List<ParticleSystem>();

	/// <summary>
	/// Counts that SetPart updates on each place and delete.
	/// </summary>
	public static int num_HP_gen,num_shield,num_thrusters,num_cannons,num_heavyblast;
	public static string[] level_names={"地球","深空","冰界","地狱"};
}

using System;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Bosses;
using UnityEngine;
using Boss = Assets.Scripts.Bosses.Boss;
using Random = System.Random;

public partial class MainGameScript2 : MonoBehaviour {
	public tk2dCamera _gameCam;
	public tk2dTileMap _tileMap;
	public static tk2dTileMap TileMap;

	/// <summary>
	/// TILE_SIZE is the number of world units per map cell. Tile coordinates are multiplied by it
	/// to get positions.
	/// </summary>
	public const int TILE_SIZE = 16;

	// Characters in game
	private Player _player;
	private Boss _boss;
	// Character assets, spawn
	private List<Shot> _shotList;
	private List<Spawn> _spawns;

	// Object in game - rock, ice
	private List<StageObject> _objectList;

	// Camera boss values
	public static Vector2 _cameraBossDownRight;
	/// <summary>
	/// These corners are static, so they are shared by every instance and are set outside this
	/// class.
	/// </summary>
	public static Vector2 _cameraBossUpLeft;

	private int _stageNumber;
	private float _bossAttackTime;
	/// <summary>
	/// This counter is shared by the explosion attack. It stays in 0..23.
	/// </summary>
	private int _shotCounter = 0;
	private Random random;
	/// <summary>
	/// This flag mirrors several of the vertical spawn offsets and velocities above.
	/// </summary>
	public static bool newGamePlusActive;
}

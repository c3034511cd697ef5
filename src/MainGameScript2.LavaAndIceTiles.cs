/*
 * Sets up the lava and ice tile layers for the variant chosen by showTiles (5, 6 or 7). It finds
 * tk2d tile map layers by GameObject name and moves their z only: some go to 0.8 and one goes to
 * 0.29000002. It then scans every cell of that last layer. Each non-empty tile is matched in order
 * against stage tile IDs through IDEnum.CheckID. A match becomes StageObject entries in
 * _objectList: lavaElemental objects, ice or snow surfaces, or animated tiles that copy the map
 * tile's flip and rotation flags.
 */
using System.Linq;
using Assets.Scripts;
using tk2dRuntime.TileMap;
using UnityEngine;

public partial class MainGameScript2 : MonoBehaviour {
	/// <summary>
	/// showTiles picks which black, fire and ice layers are placed at which depth. myThirdLayer is
	/// the layer at z 0.29000002, and only its tiles are scanned.
	/// </summary>
	private void AddLavaOrIceTiles(int showTiles) {
			Layer layer, layerIceLava = null;
			Layer myThirdLayer = null;
			var indexThirdLayer = 0;
			if (showTiles == 5) {
				layer = _tileMap.Layers.Where(x => x.gameObject.name == "Platfs Black").FirstOrDefault();
				// Only z is replaced; x and y keep their current values.
				layer.gameObject.transform.position = new Vector3(layer.gameObject.transform.position.x, layer.gameObject.transform.position.y, 0.8f);
				myThirdLayer = _tileMap.Layers.Where(x => x.gameObject.name == "Platfs Fire").FirstOrDefault();
				myThirdLayer.gameObject.transform.position = new Vector3(myThirdLayer.gameObject.transform.position.x, myThirdLayer.gameObject.transform.position.y, 0.29000002f);
			}
			else if (showTiles == 6) {
				layer = _tileMap.Layers.Where(x => x.gameObject.name == "Platfs Black 2").FirstOrDefault();
				layer.gameObject.transform.position = new Vector3(layer.gameObject.transform.position.x, layer.gameObject.transform.position.y, 0.8f);
				// In cases 6 and 7 a second layer also goes to z 0.8. In case 5 only the black
				// layer does.
				layerIceLava = _tileMap.Layers.Where(x => x.gameObject.name == "Platfs Fire").FirstOrDefault();
				layerIceLava.gameObject.transform.position = new Vector3(layerIceLava.gameObject.transform.position.x, layerIceLava.gameObject.transform.position.y, 0.8f);
				myThirdLayer = _tileMap.Layers.Where(x => x.gameObject.name == "Platfs Ice").FirstOrDefault();
				myThirdLayer.gameObject.transform.position = new Vector3(myThirdLayer.gameObject.transform.position.x, myThirdLayer.gameObject.transform.position.y, 0.29000002f);
			}
			else if (showTiles == 7) {
				layer = _tileMap.Layers.Where(x => x.gameObject.name == "Platfs Black 3").FirstOrDefault();
				layer.gameObject.transform.position = new Vector3(layer.gameObject.transform.position.x, layer.gameObject.transform.position.y, 0.8f);
				layerIceLava = _tileMap.Layers.Where(x => x.gameObject.name == "Platfs Ice").FirstOrDefault();
				layerIceLava.gameObject.transform.position = new Vector3(layerIceLava.gameObject.transform.position.x, layerIceLava.gameObject.transform.position.y, 0.8f);
				myThirdLayer = _tileMap.Layers.Where(x => x.gameObject.name == "Platfs Ice Fire").FirstOrDefault();
				myThirdLayer.gameObject.transform.position = new Vector3(myThirdLayer.gameObject.transform.position.x, myThirdLayer.gameObject.transform.position.y, 0.29000002f);
			}

			// GetTile and GetTileFlags take a layer index, so the index of myThirdLayer in
			// _tileMap.Layers is found by reference comparison. First() throws if no layer in the
			// list matches.
			indexThirdLayer = _tileMap.Layers.Select((x, i) => new { i, x }).Where(t => t.x == myThirdLayer).Select(t => t.i).First();

			// Every cell of the width by height grid is visited. An object's world position is its
			// cell x and y times TILE_SIZE.
			for (int x = 0; x < _tileMap.width; x++) {
				for (int y = 0; y < _tileMap.height; y++) {
					int tile = _tileMap.GetTile(x, y, indexThirdLayer);
					// A tile value of -1 marks an empty cell, which is skipped.
					if (tile != -1) {
						// The FlipX, FlipY and Rot90 bits are copied into bools so animated tile
						// objects are drawn with the same orientation as the map tile.
						tk2dTileFlags flags = _tileMap.GetTileFlags(x, y, indexThirdLayer);
						bool flippedX = false;
						bool flippedY = false;
						bool rotated90 = false;
						if ((flags & tk2dTileFlags.FlipX) != 0) {
							flippedX = true;
						}
						if ((flags & tk2dTileFlags.FlipY) != 0) {
							flippedY = true;
						}
						if ((flags & tk2dTileFlags.Rot90) != 0) {
							rotated90 = true;
						}

						// blockStage3 and TAUWLavaCenter tiles each create two objects at the same
						// position: a lavaElemental object and an animated tile object for that
						// ID.
						if (IDEnum.CheckID(_stageNumber, IDEnum.ID.blockStage3, tile)) {
							StageObject objw = new StageObject(new Vector2(x * TILE_SIZE, y * TILE_SIZE), StageObject.ObjectType.lavaElemental);
							_objectList.Add(objw);
							StageObject objz = new StageObject(new Vector2(x * TILE_SIZE, y * TILE_SIZE), StageObject.ObjectType.tileAnimation);
							objz.IsTileWithAnimation = true;
							objz.AnimationTileID = IDEnum.ID.blockStage3;
							objz.FlippedX = flippedX;
							objz.Rotated90 = rotated90;
							objz.FlippedY = flippedY;
							_objectList.Add(objz);
						}
						else if (IDEnum.CheckID(_stageNumber, IDEnum.ID.TAUWLavaCenter, tile)) {
							StageObject objw = new StageObject(new Vector2(x * TILE_SIZE, y * TILE_SIZE), StageObject.ObjectType.lavaElemental);
							_objectList.Add(objw);
							StageObject objz = new StageObject(new Vector2(x * TILE_SIZE, y * TILE_SIZE), StageObject.ObjectType.tileAnimation);
							objz.IsTileWithAnimation = true;
							objz.AnimationTileID = IDEnum.ID.TAUWLavaCenter;
							objz.FlippedX = flippedX;
							objz.Rotated90 = rotated90;
							objz.FlippedY = flippedY;
							_objectList.Add(objz);
						}
						else {
							// Any of the four ice IDs yields a single ice object. Ice and snow
							// objects get no flip or rotation flags.
							var checkID = IDEnum.CheckID(_stageNumber, IDEnum.ID.ice, tile) || IDEnum.CheckID(_stageNumber, IDEnum.ID.ice2, tile) || IDEnum.CheckID(_stageNumber, IDEnum.ID.ice3, tile) || IDEnum.CheckID(_stageNumber, IDEnum.ID.ice4, tile);
							if (checkID) {
								StageObject obj = new StageObject(new Vector2(x * TILE_SIZE, y * TILE_SIZE), StageObject.ObjectType.ice);
								_objectList.Add(obj);
							}
							else if (IDEnum.CheckID(_stageNumber, IDEnum.ID.snow, tile)) {
								// snow gives snowUp and snow2 gives snowDown.
								StageObject obj = new StageObject(new Vector2(x * TILE_SIZE, y * TILE_SIZE), StageObject.ObjectType.snowUp);
								_objectList.Add(obj);
							}
							else if (IDEnum.CheckID(_stageNumber, IDEnum.ID.snow2, tile)) {
								StageObject obj = new StageObject(new Vector2(x * TILE_SIZE, y * TILE_SIZE), StageObject.ObjectType.snowDown);
								_objectList.Add(obj);
							}
							else if (IDEnum.CheckID(_stageNumber, IDEnum.ID.TALavaL, tile)) {
								StageObject objw = new StageObject(new Vector2(x * TILE_SIZE, y * TILE_SIZE), StageObject.ObjectType.tileAnimation);
								objw.IsTileWithAnimation = true;
								objw.AnimationTileID = IDEnum.ID.TALavaL;
								objw.FlippedX = flippedX;
								objw.Rotated90 = rotated90;
								objw.FlippedY = flippedY;
								_objectList.Add(objw);
							}
							else if (IDEnum.CheckID(_stageNumber, IDEnum.ID.TALavaR, tile)) {
								StageObject objw = new StageObject(new Vector2(x * TILE_SIZE, y * TILE_SIZE), StageObject.ObjectType.tileAnimation);
								objw.IsTileWithAnimation = true;
								objw.AnimationTileID = IDEnum.ID.TALavaR;
								objw.FlippedX = flippedX;
								objw.Rotated90 = rotated90;
								objw.FlippedY = flippedY;
								_objectList.Add(objw);
							}
							else if (IDEnum.CheckID(_stageNumber, IDEnum.ID.TAUWLavaL, tile)) {
								StageObject objw = new StageObject(new Vector2(x * TILE_SIZE, y * TILE_SIZE), StageObject.ObjectType.tileAnimation);
								objw.IsTileWithAnimation = true;
								objw.AnimationTileID = IDEnum.ID.TAUWLavaL;
								objw.FlippedX = flippedX;
								objw.Rotated90 = rotated90;
								objw.FlippedY = flippedY;
								_objectList.Add(objw);
							}
							else if (IDEnum.CheckID(_stageNumber, IDEnum.ID.TAUWLavaR, tile)) {
								StageObject objw = new StageObject(new Vector2(x * TILE_SIZE, y * TILE_SIZE), StageObject.ObjectType.tileAnimation);
								objw.IsTileWithAnimation = true;
								objw.AnimationTileID = IDEnum.ID.TAUWLavaR;
								objw.FlippedX = flippedX;
								objw.Rotated90 = rotated90;
								objw.FlippedY = flippedY;
								_objectList.Add(objw);
							}
							else if (IDEnum.CheckID(_stageNumber, IDEnum.ID.TAWallA, tile)) {
								StageObject objw = new StageObject(new Vector2(x * TILE_SIZE, y * TILE_SIZE), StageObject.ObjectType.tileAnimation);
								objw.IsTileWithAnimation = true;
								objw.AnimationTileID = IDEnum.ID.TAWallA;
								objw.FlippedX = flippedX;
								objw.Rotated90 = rotated90;
								objw.FlippedY = flippedY;
								_objectList.Add(objw);
							}
							else if (IDEnum.CheckID(_stageNumber, IDEnum.ID.TAWallB, tile)) {
								StageObject objw = new StageObject(new Vector2(x * TILE_SIZE, y * TILE_SIZE), StageObject.ObjectType.tileAnimation);
								objw.IsTileWithAnimation = true;
								objw.AnimationTileID = IDEnum.ID.TAWallB;
								objw.FlippedX = flippedX;
								objw.Rotated90 = rotated90;
								objw.FlippedY = flippedY;
								_objectList.Add(objw);
							}
							else if (IDEnum.CheckID(_stageNumber, IDEnum.ID.TAWallC, tile)) {
								StageObject objw = new StageObject(new Vector2(x * TILE_SIZE, y * TILE_SIZE), StageObject.ObjectType.tileAnimation);
								objw.IsTileWithAnimation = true;
								objw.AnimationTileID = IDEnum.ID.TAWallC;
								objw.FlippedX = flippedX;
								objw.Rotated90 = rotated90;
								objw.FlippedY = flippedY;
								_objectList.Add(objw);
							}
							else if (IDEnum.CheckID(_stageNumber, IDEnum.ID.TAUWWallA, tile)) {
								StageObject objw = new StageObject(new Vector2(x * TILE_SIZE, y * TILE_SIZE), StageObject.ObjectType.tileAnimation);
								objw.IsTileWithAnimation = true;
								objw.AnimationTileID = IDEnum.ID.TAUWWallA;
								objw.FlippedX = flippedX;
								objw.Rotated90 = rotated90;
								objw.FlippedY = flippedY;
								_objectList.Add(objw);
							}
							else if (IDEnum.CheckID(_stageNumber, IDEnum.ID.TAUWWallB, tile)) {
								StageObject objw = new StageObject(new Vector2(x * TILE_SIZE, y * TILE_SIZE), StageObject.ObjectType.tileAnimation);
								objw.IsTileWithAnimation = true;
								objw.AnimationTileID = IDEnum.ID.TAUWWallB;
								objw.FlippedX = flippedX;
								objw.Rotated90 = rotated90;
								objw.FlippedY = flippedY;
								_objectList.Add(objw);
							}
							else if (IDEnum.CheckID(_stageNumber, IDEnum.ID.TAUWWallC, tile)) {
								StageObject objw = new StageObject(new Vector2(x * TILE_SIZE, y * TILE_SIZE), StageObject.ObjectType.tileAnimation);
								objw.IsTileWithAnimation = true;
								objw.AnimationTileID = IDEnum.ID.TAUWWallC;
								objw.FlippedX = flippedX;
								objw.Rotated90 = rotated90;
								objw.FlippedY = flippedY;
								_objectList.Add(objw);
							}
						}
					}
				}
			}
		}
}

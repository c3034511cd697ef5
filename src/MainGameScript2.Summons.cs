/*
 * Spawns one helper beside the cloud boss and queues it in _spawns with spawnNow set. A
 * LittleCloud or a FireHead is chosen at even odds.
 */
using System;
using Assets.Scripts;
using Assets.Scripts.Bosses;
using UnityEngine;

public partial class MainGameScript2 {
	private void SummonCloudsAndHeads() {
		// NextDouble is in [0,1), so randomNumber is 0 (LittleCloud) or 1 (FireHead).
		var randomNumber = (int)(random.NextDouble() * 2);
		// The vertical offset is -24, or +24 when newGamePlusActive is set.
		var positionYBonus = -24f;
		if (newGamePlusActive) {
			positionYBonus = 24f;
		}
		if (randomNumber == 0) {
			Vector3 position = new Vector3();
			// The horizontal offset is +30 when facing right and -48 when facing left. z is copied
			// from the boss animator.
			if (_boss.FacesRight) {
				position = new Vector3(_boss.Animator.transform.position.x + 30f, _boss.Animator.transform.position.y + positionYBonus, _boss.Animator.transform.position.z);
			}
			else {
				position = new Vector3(_boss.Animator.transform.position.x - 48f, _boss.Animator.transform.position.y + positionYBonus, _boss.Animator.transform.position.z);
			}
			
			var spawnCloud = new Spawn(position, global::Assets.Scripts.Character.Type.LittleCloud, _boss.FacesRight, true);
			spawnCloud.spawnNow = true;
			_spawns.Add(spawnCloud);
		}
		else {
			Vector3 position = new Vector3();
			if (_boss.FacesRight) {
				position = new Vector3(_boss.Animator.transform.position.x + 30f, _boss.Animator.transform.position.y + positionYBonus, _boss.Animator.transform.position.z);
			}
			else {
				position = new Vector3(_boss.Animator.transform.position.x - 48f, _boss.Animator.transform.position.y + positionYBonus, _boss.Animator.transform.position.z);
			}
			
			var spawnCloudHead = new Spawn(position, global::Assets.Scripts.Character.Type.FireHead, _boss.FacesRight, true);
			spawnCloudHead.spawnNow = true;
			_spawns.Add(spawnCloudHead);
		}
	}
}

/*
 * Inspector-editable lists of spawn positions, rotations and scale values, plus a maximum player
 * count, for other code to read.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnLocations : MonoBehaviour
{
    public List<Vector3> spawnLocations = new List<Vector3>();
    public List<Vector3> spawnRotations = new List<Vector3>();
    public List<float> spawnScale = new List<float>();
    public int maxPlayers;

}

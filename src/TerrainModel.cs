/*
 * Empty model type that serves as the model type of TerrainController's Controller base.
 */
using UnityEngine;
using Bingo;

public class TerrainModel : Bingo.Model
{
}

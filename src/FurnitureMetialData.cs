/*
 * Declares no members of its own, adding nothing to FurnitureData.
 */
using UnityEngine;

public class FurnitureMetialData : FurnitureData
{




}

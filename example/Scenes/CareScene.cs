using UnityEngine;

/// <summary>
/// The care values alone: one pet object with its PLayerStateManager.
/// </summary>
static class CareScene
{
    [Scene("care")]
    public static void Build()
    {
        GameObject player = new GameObject("Player");
        player.SetActive(false);
        player.AddComponent<PLayerStateManager>();
        player.SetActive(true);
    }
}

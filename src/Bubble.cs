using DG.Tweening;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// One bubble: its type (colour), its cell, and its removal by popping or falling.
/// Pooled bubbles (tag "poolBall") go back to the pool "poolBall", others are destroyed.
/// </summary>
public class Bubble : MonoBehaviour
{
    /// <summary>
    /// Values 1 to 8 are the ordinary colours; the others are special bubbles that never match.
    /// </summary>
    public enum Type
    {
        None = 0,
        Color1 = 1,
        Color2 = 2,
        Color3 = 3,
        Color4 = 4,
        Color5 = 5,
        Color6 = 6,
        Color7 = 7,
        Color8 = 8,
        Color15 = 15,
        Color53 = 53,
        Color54 = 54,
        Color59 = 59,
        Color60 = 60,
    }

    public Type type;
    public int row;
    public int col;
    public bool isCollision;
    public bool isEnergyCollision;

    private AudioClip _removeClip;

    public bool IsColour
    {
        get { return type >= Type.Color1 && type <= Type.Color8; }
    }

    /// <summary>
    /// Readies a bubble taken from the pool: stops old tweens, full size, the type and its sprite.
    /// </summary>
    public void Setup(Type type, Sprite sprite)
    {
        transform.DOKill();
        transform.localScale = Vector3.one;
        this.type = type;
        isCollision = false;
        isEnergyCollision = false;
        SpriteRenderer render = GetComponent<SpriteRenderer>();
        if (render)
        {
            render.sprite = sprite;
        }
    }

    /// <summary>
    /// Pops the bubble after delay seconds: it shrinks, plays the clip and leaves the board.
    /// </summary>
    public void BeginRemove(float delay, AudioClip clip)
    {
        _removeClip = clip;
        transform.DOScale(Vector3.zero, 0.15f).SetDelay(delay).OnComplete(Popped);
    }

    private void Popped()
    {
        AudioSource source = GetComponent<AudioSource>();
        if (source && _removeClip)
        {
            source.PlayOneShot(_removeClip);
        }
        Release();
    }

    /// <summary>
    /// Drops the bubble off the bottom of the screen, then releases it.
    /// </summary>
    public void Drop(float distance)
    {
        transform.DOMoveY(transform.position.y - distance, 0.6f, false).SetEase(Ease.InQuad).OnComplete(Release);
    }

    public void Release()
    {
        if (!this)
        {
            return;
        }
        transform.localScale = Vector3.one;
        if (gameObject.tag == "poolBall")
        {
            SpawnPool pool = PoolManager.Pools["poolBall"];
            pool.Despawn(transform, pool.transform);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}

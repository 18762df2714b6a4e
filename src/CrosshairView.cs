/*
 * Drives a crosshair's sprites: it flashes the colour of the normal sprites on hits and moves the
 * hit sprites outward by a smoothed spread. Callers push state through SetSpread, SetShooting and
 * SetIsEnabled and call TriggerHit on hits. UpdateColours and UpdatePositions read that state and
 * are called each frame. Register and Unregister add the view to the shared registry and remove
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

internal class CrosshairView
{
    protected CrosshairRegistry registry;
    
    protected bool isShooting;
    
    protected float spreadValue;
    
    protected float hitTimer;

    readonly GameObject gameobj;
    
    bool enabled;

    protected float hitColourDuration = 0.2f;
    
    protected float offsetAtMinAccuracy = 60f;
    
    protected Color defaultColour = Color.white;
    
    protected Color hitColour = new Color(254f / 255f, 160f / 255f, 0f);
    
    protected Color altColour = new Color(49f / 255f, 126f / 255f, 1f);
    
    protected Color currentColour = Color.white;
    
    /// <summary>
    /// Sprites from the hit object; UpdatePositions moves each one relative to its stored starting
    /// local position, while colouredSprites holds the normal object's sprites.
    /// </summary>
    protected List<SpriteAnchor> positionedSprites = new List<SpriteAnchor>();
    
    protected List<SpriteAnchor> colouredSprites = new List<SpriteAnchor>();
    
    /// <summary>
    /// Holds the latest spread samples for GetAverageSpread; a capacity of 9 fits the ninth sample,
    /// which is enqueued before the oldest is dropped.
    /// </summary>
    Queue<float> durationCache = new Queue<float>(0x9);

    internal CrosshairView(GameObject normalObj, GameObject hitObj, CrosshairRegistry registry, CrosshairWidget photonWidget)
    {
        this.hitColourDuration = photonWidget.HitColourDuration;
        this.offsetAtMinAccuracy = photonWidget.OffsetAtMinAccuracy;
        this.defaultColour = photonWidget.defaultColour;
        this.hitColour = photonWidget.hitColour;
        // CollectSprites runs after the widget colours are copied, so the colour read from the
        // normal sprites replaces the widget's default colour.
        CollectSprites(normalObj, hitObj);

        this.registry = registry;
        this.gameobj = normalObj;
    }

    public void SetSpread(float accuracy)
    {
        this.spreadValue = accuracy;
    }

    public void SetShooting(bool shooting)
    {
        this.isShooting = shooting;
    }

    public bool GetIsEnabled()
    {
        return enabled;
    }

    public void SetIsEnabled(bool On)
    {
        enabled = On;
    }

    public bool IsVisible()
    {
        return this.gameobj.gameObject.activeInHierarchy;
    }

    internal void CollectSprites(GameObject normalObj, GameObject hitObj)
    {
        UISprite[] componentsInChildren = hitObj.GetComponentsInChildren<UISprite>(true);

        foreach(UISprite sprite in componentsInChildren)
        {
            this.positionedSprites.Add(new SpriteAnchor(sprite.transform, sprite, sprite.transform.localPosition));
        }

        UISprite[] componentsInChildren2 = normalObj.GetComponentsInChildren<UISprite>(true);

        foreach(UISprite sprite2 in componentsInChildren2)
        {
            this.colouredSprites.Add(new SpriteAnchor(sprite2.transform, sprite2, sprite2.transform.localPosition));
            // Each sprite overwrites defaultColour, so the last sprite found sets the colour
            // restored after a hit.
            this.defaultColour = sprite2.color;
        }
    }

    internal virtual void OnStart()
    {
    }

    internal void TriggerHit()
    {
        // Hits register only while shooting. The timer restarts on every hit, and the enabled flag
        // chooses the alternate colour over the hit colour.
        if (isShooting)
        {
            this.hitTimer = this.hitColourDuration;

            if (this.GetIsEnabled())
            {
                this.currentColour = this.altColour;
            }
            else
            {
                this.currentColour = this.hitColour;
            }
        }
    }

    internal virtual void UpdateColours()
    {
        if (this.hitTimer > 0f)
        {
            // The colour reverts once, on the frame the countdown crosses zero.
            this.hitTimer -= Time.deltaTime;

            if (this.hitTimer <= 0f)
            {
                this.currentColour = this.defaultColour;
            }
        }

        for (int i = 0; i < this.colouredSprites.Count; i++)
        {
            this.colouredSprites[i].Sprite.color = this.currentColour;
        }
    }

    internal virtual void UpdatePositions()
    {
        float num = this.GetAverageSpread();

        for (int i = 0; i < this.positionedSprites.Count; i++)
        {
            SpriteAnchor spriteAnchor = this.positionedSprites[i];
            
            // Each sprite moves against its own up axis: an average spread of 0.5 with an offset
            // of 60 pulls it 30 units from its start.
            spriteAnchor.Anchor.localPosition = spriteAnchor.Offset - spriteAnchor.Anchor.up * num * this.offsetAtMinAccuracy;
        }
    }

    internal void Register()
    {
        this.registry.Add(this);
    }

    internal void Unregister()
    {
        registry.Remove(this);
    }

    protected float GetAverageSpread()
    {
        // Every call adds a sample, so the average spans the last eight calls. The count is at
        // least one, so the division is never by zero.
        this.durationCache.Enqueue(this.spreadValue);
        
        while(this.durationCache.Count > 8)
        {
            this.durationCache.Dequeue();
        }

        float num = 0f;

        foreach(float num2 in this.durationCache)
        {
            num += num2;
        }

        return num / (float)this.durationCache.Count;
    }
}

/*
 * Wraps a single NGUI sprite or texture icon so callers can swap its image and have it fit inside
 * optional maximum width and height. validate looks up the UISprite or UITexture on the same
 * object on demand and records the widget used for sizing. It then pushes the current image to an
 * optional silhouette, another WidgetIcon2D that mirrors each image change and size limit. Every
 * change activates the object, sets the image, then runs clamp_size, which resets the widget to
 * pixel-perfect size and scales it uniformly by the tighter limit.
 */
using UnityEngine;

public class WidgetIcon2D : MonoBehaviour
{
    #region Inspector
    /// <summary>
    /// Hidden serialized references; validate fills them from components on this object when they
    /// are empty.
    /// </summary>
    [HideInInspector] [SerializeField] UISprite m_sprite;
    [HideInInspector] [SerializeField] UITexture m_texture;    
    /// <summary>
    /// Another icon that copies this one's image and limits; validate clears it if it points at
    /// this same object, since syncing to itself would call back into validate endlessly.
    /// </summary>
    [SerializeField] WidgetIcon2D m_silhouette;
    /// <summary>
    /// Zero or below means no limit on that axis, here and for the height below.
    /// </summary>
    [SerializeField] int m_max_width;
    [SerializeField] int m_max_height;
    /// <summary>
    /// When set, the scale factor is capped at 1, so icons shrink to fit but never grow past
    /// pixel-perfect size.
    /// </summary>
    [SerializeField] bool m_clamp_scale;
    #endregion

    /// <summary>
    /// The widget that clamp_size resizes: the texture if one exists, otherwise the sprite.
    /// </summary>
    UIBasicSprite m_basic_sprite;
    Transform m_center;
    
    #region Properties
    public UISprite Sprite
    {
        get
        {
            validate();
            return m_sprite;
        }
    }
    
    public UITexture Texture
    {
        get
        {
            validate();
            return m_texture;
        }
    }

    public int MaxWidth
    {
        get
        {
            return m_max_width;
        }
        set
        {
            m_max_width = value;            
            clamp_size();
        }
    }

    public int MaxHeight
    {
        get
        {
            return m_max_height;
        }
        set
        {
            m_max_height = value;
            clamp_size();
        }
    }

    public Transform Center
    {
        get
        {
            if (m_center == null)
            {
                m_center = GameHelper.add_child<Transform>(this, "Center");
            }            
            // The child's position is recomputed on every read, so it follows the size of the
            // sprite or texture shown.
            validate();
            m_center.transform.localPosition = UIHelper.local_center(m_basic_sprite);
            return m_center;
        }
    }
    #endregion

    #region Methods
    public void change_sprite(string sprite_name, UIAtlas atlas = null)
    {
        // Empty names are ignored, leaving the current sprite and the object's active state
        // untouched.
        if (string.IsNullOrEmpty(sprite_name))
            return;

        if (!validate())
            return;

        if (atlas != null)
        {
            // A null atlas keeps the current one, and the null is passed on to the silhouette as
            // well.
            m_sprite.atlas = atlas;
        }

        NGUITools.SetActive(gameObject, true);
        m_sprite.spriteName = sprite_name;
        clamp_size();

        if (m_silhouette != null)
        {
            m_silhouette.change_sprite(sprite_name, atlas);
        }
    }

    public void change_texture(string texture_name)
    {
        if (!validate())
            return;

        NGUITools.SetActive(gameObject, true);
        // Loads a Texture2D from a Resources path; a missing asset or one of another type leaves
        // mainTexture null.
        m_texture.mainTexture = Resources.Load(texture_name, typeof(Texture2D)) as Texture2D;
        clamp_size();

        if (m_silhouette != null)
        {
            // Passes this widget's UITexture, so the silhouette copies the freshly loaded
            // mainTexture.
            m_silhouette.change_texture(m_texture);
        }
    }

    public void change_texture(UITexture texture)
    {
        if (texture == null)
            return;

        if (!validate())
            return;

        NGUITools.SetActive(gameObject, true);
        m_texture.mainTexture = texture.mainTexture;
        clamp_size();

        if (m_silhouette != null)
        {
            m_silhouette.change_texture(texture);
        }
    }

    public void unload_texture()
    {
        if (m_texture == null)
            return ;

        Texture texture = m_texture.mainTexture;
        m_texture.mainTexture = null;
        if (m_silhouette != null)
        {
            m_silhouette.change_texture(m_texture);
        }
        // The texture is detached before unloading so neither the widget nor its silhouette keeps
        // a reference to an unloaded asset.
        Resources.UnloadAsset(texture);
    }

    public void clamp_size()
    {
        if (!validate())
            return;

        // Freeing the aspect ratio lets width and height be set independently; MakePixelPerfect
        // then restores the image's native size before scaling.
        m_basic_sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        m_basic_sprite.MakePixelPerfect();

        // Example: a native 200x100 image with limits 100x100 gives a width ratio of 0.5 and a
        // height ratio of 1; the minimum, 0.5, yields 100x50.
        float scale_factor = 1f;
        if (m_max_width > 0)
        {
            scale_factor = (float)m_max_width / m_basic_sprite.width;
        }

        if (m_max_height > 0)
        {
            // Without a width limit, float.MaxValue makes the height ratio win the Min.
            scale_factor = Mathf.Min((m_max_width > 0 ? scale_factor : float.MaxValue), (float)m_max_height / m_basic_sprite.height);
        }

        if (m_clamp_scale)
        {
            // For example, a 50x50 image in a 100x100 box has a factor of 2, clamped to 1, so it
            // stays 50x50.
            scale_factor = Mathf.Clamp01(scale_factor);
        }

        // Flooring keeps the result at or below the limits.
        m_basic_sprite.width  = Mathf.FloorToInt(m_basic_sprite.width * scale_factor);
        m_basic_sprite.height = Mathf.FloorToInt(m_basic_sprite.height * scale_factor);

        if (m_silhouette != null)
        {
            // Setting the silhouette's limits through its properties makes it run its own
            // clamp_size.
            m_silhouette.MaxWidth   = m_max_width;
            m_silhouette.MaxHeight  = m_max_height;
        }
    }
    #endregion

    bool validate()
    {
        // The lookup runs only until a widget is found; if both components exist, the texture is
        // used for sizing while m_sprite is still kept.
        if (m_basic_sprite == null)
        {
            if (m_sprite == null)
                m_sprite = GetComponent<UISprite>();

            if (m_sprite != null)
            {
                m_sprite.type = UISprite.Type.Simple;
                m_basic_sprite = m_sprite;
            }

            if (m_texture == null)
                m_texture = GetComponent<UITexture>();

            if (m_texture != null)
                m_basic_sprite = m_texture;
        }

        if (m_silhouette != null && m_silhouette.gameObject == gameObject)
            m_silhouette = null;

        // Each call re-syncs the silhouette from the current sprite name, or from the texture when
        // there is no sprite.
        if (m_silhouette != null)
        {
            if (m_sprite != null)
            {
                m_silhouette.change_sprite(m_sprite.spriteName);
            }
            else
            {
                m_silhouette.change_texture(m_texture);
            }
        }
        
        // False when neither component exists; each public changer then returns without acting.
        return m_basic_sprite != null;
    }
}

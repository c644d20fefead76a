/*
 * Plays a sprite-sheet animation through the SpriteRenderer's material shader. It passes a 0–1
 * progress value, the frame count, the sheet texture and the sprite's normalized rectangle to that
 * material. Update pushes m_progress only when it differs from the last applied value, so callers
 * change it through SetProgress or the public field.
 */
using UnityEngine;

public class SpriteAnimation : MonoBehaviour
{
    // Total Frames
    public int m_frameCount = 16;

    // Sprite Sheet
    public Texture2D m_texture;

    // Default Progress
    public float m_progress = 0f;

    // Sprite Renderer
    public SpriteRenderer m_object;
    private float m_currentProgress = 0f;

    // Forward
    private bool m_forward = true;

    private Material material
    {
        get
        {
            if ( m_object == null ) {
                m_object = GetComponent<SpriteRenderer>();
            }

            if ( m_object != null ) {
                return m_object.material;
            }
            return null;
        }
    }

    private Vector4 bounds
    {
        get
        {
            // Get Bounds
            if ( m_object != null && m_object.sprite != null ) {
                float fWidth = m_object.sprite.texture.width;
                float fHeight = m_object.sprite.texture.height;
                // Center minus half the width is the rectangle's left edge. A rect starting at x
                // 128 in a 512-wide texture gives 0.25.
                float fMaxWidth = m_object.sprite.textureRect.center.x - (m_object.sprite.textureRect.width /2);
                float fMaxHeight = m_object.sprite.textureRect.center.y - (m_object.sprite.textureRect.height /2);

                // The z and w parts divide the renderer's bounds size by the texture's pixel size.
                return new Vector4( fMaxWidth/fWidth, fMaxHeight/fHeight, m_object.bounds.size[0]/fWidth, m_object.bounds.size[1]/fHeight);
            }

            // With no sprite, the bounds cover the whole texture.
            return new Vector4( 0f,0f,1f,1f );
        }
    }

    private void Awake()
    {
        // Outside play mode, material setup is skipped.
        if( !Application.isPlaying ) {
            return;
        }
        InitShader();
    }

    void Update()
    {
        if ( m_currentProgress != m_progress) {
            UpdateProgress( m_progress );
        }
    }

    // Set Progress Attribute
    public void SetProgress( float progress, bool forceUpdate = false) {
        // When playing backward the value is mirrored, so 0.3 becomes 0.7.
        m_progress = m_forward? progress: 1 - progress;

        if ( forceUpdate ) {
            UpdateProgress( m_progress );
        }

    }

    // Set Direction
    public void SetDirection( bool isForward) {
        m_forward = isForward;
    }

    // Apply Progress
    private void UpdateProgress( float progress ) {
        // Set Sprite Render
        m_currentProgress = progress;
        // Bounds are resent with each progress change, so a swapped sprite takes effect at the
        // next change.
        UpdateBounds();
        material.SetFloat("_Progress", m_currentProgress );
    }

    // Update Bounds
    private void UpdateBounds() {
        material.SetVector("_Bounds", bounds);
    }

    // Init Shader
    private void InitShader() {
        material.SetInt("_CellCount", m_frameCount);
        material.SetTexture("_AnimTex", m_texture);
        material.SetFloat("_Progress", 0);
        UpdateBounds();
    }
}

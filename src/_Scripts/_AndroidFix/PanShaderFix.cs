/*
 * On a platform the inherited CheckAndroidPlatform accepts, switches this renderer's material to
 * the Mobile/Diffuse shader with texture as _MainTex, and destroys direct children named Shadow.
 */
using UnityEngine;
public class PanShaderFix : PanFixes
{
    public Texture2D texture;
    void Awake()
    {
        if (CheckAndroidPlatform)
        {
            Shader shader = Shader.Find("Mobile/Diffuse");
            renderer.material.shader = shader;
            renderer.material.SetTexture("_MainTex", texture);
            foreach (Transform child in transform)
            {
              if(child.name == "Shadow")
              {
                  Destroy(child.gameObject);
              }
            }
        }
    }
}

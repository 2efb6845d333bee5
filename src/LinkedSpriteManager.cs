/*
 * Moves sprite vertices each frame before rendering. Regular sprites transform themselves, and
 * billboard sprites get their corner offsets turned by the main camera's rotation. It then pushes
 * the vertex array to the mesh, steps playing animations, and copies to the mesh only the arrays
 * whose change flags are set.
 */
using UnityEngine;
using System.Collections.Generic;

public class LinkedSpriteManager : SpriteManager
{
    
    private Transform t;
    private Vector3 pos;
    private Sprite s;

    private void Start()
    {
    }

    private void TransformSprites()
    {
        for (int i = 0; i<activeBlocks.Count; i++)
        {

            ((Sprite)activeBlocks[i]).Transform();

        }
        // Skipped when there are no billboards, so Camera.main is only needed while some exist.
        if (activeBillboards.Count > 0)
        {
            t = Camera.main.transform;
            for (int i = 0; i < activeBillboards.Count; i++)
            {
                s = ((Sprite)activeBillboards[i]);
                pos = s.clientTransform.position;
                // TransformDirection rotates each corner offset into the camera's orientation, so
                // the quad stays facing the camera around its world position.
                vertices[s.mv1] = pos + t.TransformDirection(s.v1);
                vertices[s.mv2] = pos + t.TransformDirection(s.v2);
                vertices[s.mv3] = pos + t.TransformDirection(s.v3);
                vertices[s.mv4] = pos + t.TransformDirection(s.v4);
            }
        }

    }


    void LateUpdate()
    {
        TransformSprites();
        // Vertices are assigned every frame because sprites can move at any time.
        mesh.vertices = vertices;

        //animations
        if (playingAnimations.Count > 0)
        {
            animTimeElapsed = Time.deltaTime;
            for (i = 0; i < playingAnimations.Count; i++)
            {
                tempSprite = ((Sprite)playingAnimations[i]);
                if (!tempSprite.StepAnim(animTimeElapsed))
                    playingAnimations.RemoveAt(i--);
            }
            uvsChanged = true;
        }

            // After a vertex count change, every array is assigned together, with triangles last,
            // so the mesh never has triangle indices pointing past its vertices.
            if (vertCountChanged)
            {
                mesh.uv = UVs;
                mesh.colors = colors;
                mesh.normals = normals;
                mesh.triangles = triIndices;
                vertCountChanged = false;
                uvsChanged = false;
                colorsChanged = false;
            }
            else
            {
                if (uvsChanged)
                {
                    mesh.uv = UVs;
                    uvsChanged = false;
                }
                if (colorsChanged)
                {
                    colorsChanged = false;
                    mesh.colors = colors;
                }

                if (updateBounds || autoUpdateBounds)
                {
                    mesh.RecalculateBounds();
                    updateBounds = false;
                }
            }
    }
}

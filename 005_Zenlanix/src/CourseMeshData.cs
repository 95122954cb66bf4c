/*
 * Holds per-mesh course surface data and the visual settings for its satellite image. The surface
 * type, bounce and drag values, and satellite image fields are public and serialized. The
 * UpdateMaterial overloads push float, texture or vector properties into the renderer's material.
 */
using System;
using UnityEngine;
/// <summary>
/// Stores course data for visualization on course mesh
/// </summary>
[Serializable]
public class CourseMeshData : MonoBehaviour
{
    /// <summary>
    /// Unity serializes enum fields by their integer value, so inserting or reordering members
    /// changes the meaning of saved SurfaceType data.
    /// </summary>
    public enum EnumSurfaceTypes
    {
        Undefined,
        PenaltyAreaGrass,
        Rough,
        Bunker,
        Fairway,
        Green,
        FairwayFringe,
        GreenFringe,
        Tee,
        Dirt,
        Mulch,
        SemiRough,
        LongRough,
        Water,
        Concrete,
        Gravel,
        Sand,
        Shingle,
        Rock,
        Iron,
        Tree,
        Grass,
        Car,
        Mud,
        Asphalt,
        Wood,
        Brick,
        Tarp
    }
    public EnumSurfaceTypes SurfaceType;
    public float Bounciness;
    public float Drag;
    public float SatImagePercetage;
    public float SatImageRotationDegrees;
    public string SatFileName;
    public Vector4 ShaderSatVector;
    public Texture SatImage;
    public string Uid;
    public string ShapeFile;
    public bool ShootingSurface = true;

    Vector3 topRight;
    Vector3 topLeft;
    Vector3 bottomRight;
    Vector3 bottomLeft;

    public void UpdateMaterial(string prop, float value)
    {
        var ren = GetComponent<Renderer>();
        // sharedMaterial is the material asset itself, so the change shows on every renderer that
        // uses it, not only this mesh.
        var mat = ren.sharedMaterial;
        mat.SetFloat(prop, value);
        ren.sharedMaterial = mat;
    }
    public void UpdateMaterial(string prop, Texture tex)
    {
        var ren = GetComponent<Renderer>();
        var mat = ren.sharedMaterial;
        mat.SetTexture(prop, tex);
        ren.sharedMaterial = mat;
    }

    public void UpdateMaterial(string prop, Vector4 value)
    {
        var ren = GetComponent<Renderer>();
        var mat = ren.sharedMaterial;
        mat.SetVector(prop, value);
        ren.sharedMaterial = mat;
    }
    /// <summary>
    /// Only stores the values; no physics or material state is touched here.
    /// </summary>
    public void UpdateSurface(float bounce, float drag)
    {
        Bounciness = bounce;
        Drag = drag;
    }
}

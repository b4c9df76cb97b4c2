/*
 * At Start, copies the material of the parent's descendant named Body onto this object's renderer,
 * so the particle fragments match the body's look.
 */
using UnityEngine;
public class FragmentationController : MonoBehaviour
{
    private ParticleSystem _Particle;
    private Material _Material;
    void Start()
    {
        _Particle = GetParticleSystem();
        _Material = GetMaterial();
        SetMaterial(_Particle,_Material);
    }
    private ParticleSystem GetParticleSystem()
    {
        return transform.GetComponent<ParticleSystem>();
    }
    private Material GetMaterial()
    {
        // Requires a parent with a descendant named Body that carries a Renderer.
        return LY.GameFunction.GetGameObjectInChildrenByName(transform.parent.gameObject, "Body").GetComponent<Renderer>().material;
    }
    private void SetMaterial(ParticleSystem _particle,Material _material)
    {
        transform.GetComponent<Renderer>().material = _material;
    }
}

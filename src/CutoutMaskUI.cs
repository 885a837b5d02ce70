using UnityEngine;
using UnityEngine.UI;

public class CutoutMaskUI : Image
{
    Material cutoutSource;
    Material cutoutMaterial;

    public override Material materialForRendering
    {
        get
        {
            // One copy of the base material is kept and made anew, the old one destroyed, only when
            // the base changes; it uses a NotEqual stencil test so the image draws outside the mask
            // instead of inside.
            var source = base.materialForRendering;
            if(cutoutMaterial == null || source != cutoutSource)
            {
                Destroy(cutoutMaterial);
                cutoutSource = source;
                cutoutMaterial = new Material(source);
                cutoutMaterial.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            }
            return cutoutMaterial;
        }
    }
}

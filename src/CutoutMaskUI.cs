using UnityEngine;
using UnityEngine.UI;

public class CutoutMaskUI : Image
{
    public override Material materialForRendering
    {
        get
        {
            // A new material is created on every read, each one using a NotEqual stencil test so
            // the image draws outside the mask instead of inside.
            var result = new Material(base.materialForRendering);
            result.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            return result;
        }
    }
}

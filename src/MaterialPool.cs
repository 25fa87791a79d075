/*
 * Shares one material per texture. Callers ask through the query system under a configurable id
 * and get a copy of the source material with that texture applied. Copies are made on first
 * request and cached, so repeated requests for a texture return the same Material. RequestMaterial
 * wraps the query for callers.
 */
using UnityEngine;
using Common;
using System.Collections.Generic;
using Common.Signal;
using Common.Query;

namespace Game
{
    class MaterialPool : AcademiaComponent
    {
        [SerializeField]
        private Material sourceMaterial;

        [SerializeField]
        private string queryId;

        /// <summary>
        /// Keyed by the texture's instance ID, so separate Texture2D objects get separate materials
        /// even if their contents match.
        /// </summary>
        private Dictionary<int, Material> materialMap = new Dictionary<int, Material>();

        public MaterialPool()
        {
        }

        private void Awake()
        {
            Assertion.AssertNotNull(sourceMaterial);
            Assertion.AssertNotEmpty(queryId);

            QuerySystem.RegisterResolver(queryId, (IQueryRequest request) => {
                // A parameter that is not a Texture2D becomes null here and fails the assertion in
                // Resolve.
                var texture = request.GetParameter("Texture") as Texture2D;

                return Resolve(texture);
            });
        }

        private void OnDestroy()
        {
            QuerySystem.RemoveResolver(queryId);
        }

        private Material Resolve(Texture2D texture)
        {
            Assertion.AssertNotNull(texture);

            var resolvedMaterial = materialMap.Find(texture.GetInstanceID());

            if (resolvedMaterial != null) {
                return resolvedMaterial;
            }

            resolvedMaterial = new Material(sourceMaterial);
            resolvedMaterial.mainTexture = texture;
            // The texture is set both as the main texture and under "_Texture", so a shader
            // reading either property sees it.
            resolvedMaterial.SetTexture("_Texture", texture);
            materialMap[texture.GetInstanceID()] = resolvedMaterial;

            return resolvedMaterial;
        }

        public static Material RequestMaterial(Texture2D texture, string queryId)
        {
            // queryId must match the id of a MaterialPool that is currently registered, since that
            // pool answers the query.
            var request = QuerySystem.Start(queryId);
            request.AddParameter("Texture", texture);

            return QuerySystem.Complete<Material>(request);
        }
    }
}

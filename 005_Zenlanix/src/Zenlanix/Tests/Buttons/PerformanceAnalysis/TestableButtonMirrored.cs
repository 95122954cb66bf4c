/*
 * Limits button testing to the original, non-mirrored copy of a canvas that has a mirrored twin.
 * Awake first runs the base setup, then requires an assigned canvas object carrying an IMirroring
 * component, throwing ArgumentNullException if either is absent, so the later IsMirror check never
 * meets a null.
 */
using Zenlanix.Workflows;
using System;
using UnityEngine;

namespace Zenlanix.Tests.Buttons.PerformanceAnalysis
{
    public class TestableButtonMirrored : TestableButtonComponent
    {
        [SerializeField] private GameObject canvasWithIMirroringObject;
        private IMirroring iMirroredCanvas;

        protected override void Awake()
        {
            base.Awake();
            if (canvasWithIMirroringObject == null)
            {
                throw new ArgumentNullException($"{gameObject.name}'scanvasWithIMirroringObjectwas null on Awake!");
            }

            iMirroredCanvas = canvasWithIMirroringObject.GetComponent<IMirroring>();
            if (iMirroredCanvas == null)
            {
                throw new ArgumentNullException($"canvasWithIMirroringObject does not have a component attached that implements IMirroring");
            }
        }

        protected override bool IsCorrectTestableComponent()
        {
            return !iMirroredCanvas.IsMirror;
        }
    }
}

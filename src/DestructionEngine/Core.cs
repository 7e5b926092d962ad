/*
 * Drives one mesh explosion as a small state machine that Update advances one task at a time until
 * the frame budget is spent. Run stores the request. PreProcess gathers renderers into MeshObjects
 * and prepares the shared FragmentPool. Cut slices each mesh into _pieces keyed by mesh-object
 * index, and IsolateIslands can split those pieces further. PostProcess places the pieces on
 * pooled fragments. Work-in-progress lives in the fields, so one explosion can span several
 * frames; PostProcess clears it, sets _params to null so Update idles, and reports to the queue.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace DestructionEngine
{
    /// <summary>
    /// Runs one explosion at a time, task by task, as many tasks in a frame as its frame budget (ms) allows:
    /// finds the meshes, cuts each along a fracture grid (without capping), splits mesh islands if asked,
    /// then lays the pieces on pooled fragments and hides the originals
    /// </summary>
    internal class Core
    {
        private const string EXPLODABLE_TAG = "Explodable";
        private const string EXPLODABLE_FRAGMENT_TAG = "ExplodableFragment";

        private readonly BakeSkinManager _bakeSkinManager;
        private readonly Array<MeshObject> _meshObjects = new Array<MeshObject>();
        /// <summary>
        /// Each entry pairs a cut piece with the index of its MeshObject in _meshObjects;
        /// PostProcess uses that index to find the source transform, material and options, and to
        /// count pieces per object.
        /// </summary>
        private readonly List<KeyValuePair<int, DestructionMesh>> _pieces = new List<KeyValuePair<int, DestructionMesh>>();
        private DestructionParams _params;
        private DestructionQueue _queue;
        private FragmentPool _pool;
        private ETaskType _task;
        private Stopwatch _watch;
        /// <summary>
        /// Sum of every MeshObject's _distanceRatio, built in PreProcess; Cut divides each ratio by
        /// it to give that object its share of the fragments.
        /// </summary>
        private float _ratioSum;

        /// <summary>
        /// PostProcess reads _task to tell Fragment.Explode whether this explosion is a crack.
        /// </summary>
        private ETaskType _pPostProcessTask
        {
            get { return _params._crack ? ETaskType.POST_PROCESS_CRACK : ETaskType.POST_PROCESS_EXPLODE; }
        }

        /// <summary>
        /// Baked skinned meshes are kept under the owner while an explosion runs
        /// </summary>
        public Core(GameObject owner)
        {
            _bakeSkinManager = new BakeSkinManager(owner);
        }

        /// <summary>
        /// Only records the request and restarts at PRE_PROCESS; no work happens until the next
        /// Update, and _watch times the whole explosion across frames.
        /// </summary>
        public void Run(DestructionParams parameters, DestructionQueue queue)
        {
            _params = parameters;
            _queue = queue;
            _task = ETaskType.PRE_PROCESS;
            _watch = Stopwatch.StartNew();
        }

        public void Update()
        {
            if (_params == null)
            {
                return;
            }
            // Times this frame only. The budget is tested after each task, so one task always runs
            // per call and a slow task may overrun: with a 10 ms budget, a 4 ms PreProcess and a
            // 15 ms Cut both run this frame, and the next task waits.
            Stopwatch frame = Stopwatch.StartNew();
            do
            {
                // The name is taken before the switch changes _task, so End closes the same
                // profiler entry that Start opened.
                string task = _task.ToString();
                DestructionProfiler.Start(task);
                switch (_task)
                {
                    case ETaskType.PRE_PROCESS:
                        PreProcess();
                        _task = ETaskType.PROCESS_CUTTER;
                        break;
                    case ETaskType.PROCESS_CUTTER:
                        Cut();
                        _task = _params._splitMeshIslands ? ETaskType.ISOLATE_MESH_ISLANDS : _pPostProcessTask;
                        break;
                    case ETaskType.ISOLATE_MESH_ISLANDS:
                        IsolateIslands();
                        _task = _pPostProcessTask;
                        break;
                    // Both post-process tasks land here; PostProcess sets _params to null, which
                    // ends the loop.
                    default:
                        PostProcess();
                        break;
                }
                DestructionProfiler.End(task);
            }
            while (_params != null && frame.ElapsedMilliseconds < _params._frameBudget);
        }

        private void PreProcess()
        {
            DestructionParams p = _params;
            if (p._hideSelf)
            {
                foreach (Renderer r in p._exploderGameObject.GetComponentsInChildren<Renderer>())
                {
                    r.enabled = false;
                }
            }

            List<Renderer> renderers = new List<Renderer>();
            // An explicit target list takes every renderer under the targets, with no tag or range
            // test.
            if (p._targets != null && p._targets.Length > 0)
            {
                foreach (GameObject target in p._targets)
                {
                    renderers.AddRange(target.GetComponentsInChildren<Renderer>());
                }
            }
            else
            {
                foreach (Renderer r in Object.FindObjectsOfType<Renderer>())
                {
                    bool self = r.transform.IsChildOf(p._exploderGameObject.transform);
                    // Renderers under the exploder are taken only when _explodeSelf is set; any
                    // other renderer needs the radius scan enabled, an explodable object and
                    // bounds in range.
                    if (self ? p._explodeSelf : !p._disableRadiusScan && IsExplodable(r.gameObject) && InRange(r.bounds))
                    {
                        renderers.Add(r);
                    }
                }
            }

            _meshObjects.Initialize(renderers.Count);
            _ratioSum = 0f;
            foreach (Renderer r in renderers)
            {
                Mesh mesh = null;
                GameObject bake = null;
                SkinnedMeshRenderer skin = r as SkinnedMeshRenderer;
                // A skinned mesh is baked in its current pose into a new Mesh held on a bake
                // object; a MeshRenderer needs a MeshFilter; any other renderer, or a missing
                // mesh, is skipped.
                if (skin != null && skin.sharedMesh != null)
                {
                    mesh = new Mesh();
                    skin.BakeMesh(mesh);
                    bake = _bakeSkinManager.CreateBakeObject(r.name);
                    bake.AddComponent<MeshFilter>().sharedMesh = mesh;
                }
                else if (r is MeshRenderer && r.GetComponent<MeshFilter>() != null)
                {
                    mesh = r.GetComponent<MeshFilter>().sharedMesh;
                }
                if (mesh == null)
                {
                    continue;
                }
                Transform t = r.transform;
                // Position, rotation and scale are read now, so later steps use this snapshot. _id
                // is the count before Add, which equals the object's index. As a distance example,
                // an object 3 units from the centre gets ratio 1/(1+3) = 0.25, against 1 at the
                // centre.
                MeshObject meshObject = new MeshObject
                {
                    _mesh = new DestructionMesh { _triangles = mesh.triangles, _vertices = mesh.vertices, _normals = mesh.normals, _uv = mesh.uv, _tangents = mesh.tangents, _colors32 = mesh.colors32 },
                    _material = r.sharedMaterial,
                    _transform = new DestructionTransform(t),
                    _parent = t.parent,
                    _position = t.position,
                    _rotation = t.rotation,
                    _localScale = t.localScale,
                    _original = r.gameObject,
                    _option = r.GetComponent<DestructionOption>(),
                    _skinnedOriginal = (skin != null) ? skin.gameObject : null,
                    _bakeObject = bake,
                    // Nearer objects get more of the fragments, unless they are shared out evenly
                    _distanceRatio = p._uniformFragmentDistribution ? 1f : 1f / (1f + (t.position - p._position).magnitude),
                    _id = _meshObjects.Count
                };
                _ratioSum += meshObject._distanceRatio;
                _meshObjects.Add(meshObject);
            }

            _pool = FragmentPool._pInstance;
            if (_pool == null)
            {
                _pool = new GameObject("FragmentPool").AddComponent<FragmentPool>();
            }
            Fragment[] pool = _pool._pPool;
            // The pool is rebuilt only when its size, 2D mode or mesh-collider choice differs from
            // these parameters; the first fragment stands for the settings of all.
            if (pool == null || pool.Length != p._fragmentPoolSize || pool[0].is2dMode != p._use2DCollision || pool[0].useMeshCollider != p._fragmentOptions._meshColliders)
            {
                _pool.Allocate(p._fragmentPoolSize, p._fragmentOptions._meshColliders, p._use2DCollision);
            }
            // The shared physics and sound options go on every fragment here; PostProcess
            // overrides them only for objects with local options.
            _pool.Reset(p);
            _pool.SetFragmentPhysicsOptions(p._fragmentOptions, p._use2DCollision);
            _pool.SetSFXOptions(p._fragmentSFX);
            if (!p._use2DCollision)
            {
                _pool.SetExplodableFragments(p._fragmentOptions._explodeFragments, p._dontUseTag);
            }
        }

        private bool IsExplodable(GameObject go)
        {
            // Without tags, an object counts if it has a DestructionOption, or is a Fragment whose
            // fragmentExploding flag is set.
            if (_params._dontUseTag)
            {
                Fragment fragment = go.GetComponent<Fragment>();
                return go.GetComponent<DestructionOption>() != null || (fragment != null && fragment.fragmentExploding);
            }
            return go.CompareTag(EXPLODABLE_TAG) || go.CompareTag(EXPLODABLE_FRAGMENT_TAG);
        }

        private bool InRange(Bounds bounds)
        {
            // Measuring from the bounds' point nearest the centre lets a large object count when
            // any part reaches the range; with the centre inside the bounds, d is zero and the
            // test passes.
            Vector3 d = bounds.ClosestPoint(_params._position) - _params._position;
            if (_params._useCubeRadius)
            {
                return Mathf.Abs(d.x) <= _params._cubeRadius.x && Mathf.Abs(d.y) <= _params._cubeRadius.y && Mathf.Abs(d.z) <= _params._cubeRadius.z;
            }
            // Squared lengths avoid a square root: a nearest point offset by 3, 4, 0 has
            // sqrMagnitude 25, inside a radius of 5.
            return d.sqrMagnitude <= _params._radius * _params._radius;
        }

        /// <summary>
        /// Each mesh gets its share of the target fragments (no more than the pool has free) as the cells of
        /// its fracture grid
        /// </summary>
        private void Cut()
        {
            // The target fragment count, cut down to what the pool can hand out now.
            int target = _pool.GetAvailableFragments(_params._targetFragments).Count;
            List<DestructionMesh> pieces = new List<DestructionMesh>();
            List<DestructionMesh> next = new List<DestructionMesh>();
            for (int i = 0; i < _meshObjects.Count; i++)
            {
                MeshObject meshObject = _meshObjects[i];
                DestructionMesh mesh = meshObject._mesh;
                // Bounds are computed first because the grid spans the mesh's own min and max. The
                // share is target times ratio over _ratioSum, rounded: with 20 fragments and
                // ratios 1 and 0.25 (sum 1.25), the objects get 16 and 4.
                DestructionMesh.CalculateCentroid(new List<Vector3>(mesh._vertices), ref mesh._centroid, ref mesh._min, ref mesh._max);
                FractureGrid grid = new FractureGrid(mesh._min, mesh._max, Mathf.RoundToInt(target * meshObject._distanceRatio / _ratioSum));
                grid.CreateGrid();
                pieces.Clear();
                pieces.Add(mesh);
                // Every plane cuts every piece so far into next; swapping the two lists reuses
                // them instead of allocating per plane.
                foreach (Plane plane in grid._planes)
                {
                    next.Clear();
                    foreach (DestructionMesh piece in pieces)
                    {
                        piece.Cut(plane, next);
                    }
                    List<DestructionMesh> swap = pieces;
                    pieces = next;
                    next = swap;
                }
                foreach (DestructionMesh piece in pieces)
                {
                    _pieces.Add(new KeyValuePair<int, DestructionMesh>(i, piece));
                }
            }
        }

        private void IsolateIslands()
        {
            // _pieces is copied and cleared, then refilled with each piece's islands under the
            // same object index.
            List<KeyValuePair<int, DestructionMesh>> pieces = new List<KeyValuePair<int, DestructionMesh>>(_pieces);
            List<DestructionMesh> islands = new List<DestructionMesh>();
            _pieces.Clear();
            foreach (KeyValuePair<int, DestructionMesh> piece in pieces)
            {
                islands.Clear();
                piece.Value.SplitIslands(islands);
                foreach (DestructionMesh island in islands)
                {
                    _pieces.Add(new KeyValuePair<int, DestructionMesh>(piece.Key, island));
                }
            }
        }

        /// <summary>
        /// Lays the pieces on free fragments where they were on their object (pieces beyond the free
        /// fragments are dropped), hides or destroys the originals and ends the explosion
        /// </summary>
        private void PostProcess()
        {
            DestructionParams p = _params;
            List<Fragment> fragments = _pool.GetAvailableFragments(_pieces.Count);
            // Pieces per source object, counted over all pieces, including any that get no
            // fragment; used below to split the parent Rigidbody's mass.
            int[] counts = new int[_meshObjects.Count];
            foreach (KeyValuePair<int, DestructionMesh> piece in _pieces)
            {
                counts[piece.Key]++;
            }
            for (int i = 0; i < fragments.Count; i++)
            {
                MeshObject meshObject = _meshObjects[_pieces[i].Key];
                DestructionMesh piece = _pieces[i].Value;
                Fragment fragment = fragments[i];
                DestructionMesh.CalculateCentroid(new List<Vector3>(piece._vertices), ref piece._centroid, ref piece._min, ref piece._max);
                // Shifting vertices so the centroid is the origin puts the fragment's pivot at the
                // piece's centre; the centroid, mapped through the original's transform, becomes
                // the fragment's world position.
                for (int v = 0; v < piece._vertices.Length; v++)
                {
                    piece._vertices[v] -= piece._centroid;
                }
                FragmentOption options = (meshObject._option != null && meshObject._option._useLocalFragmentOptions) ? meshObject._option._fragmentOptions : p._fragmentOptions;
                // Objects using the shared options already have them from PreProcess, so physics
                // is reset only for options that differ, compared by reference.
                if (options != p._fragmentOptions && p._use2DCollision)
                {
                    fragment.SetPhysicsOptions2D(options, fragment.useMeshCollider);
                }
                else if (options != p._fragmentOptions)
                {
                    fragment.SetPhysicsOptions(options, fragment.useMeshCollider);
                }
                Transform t = fragment.fragmentTransform;
                t.SetPositionAndRotation(meshObject._transform.TransformPoint(piece._centroid), meshObject._rotation);
                t.localScale = meshObject._localScale;
                // The push points away from the centre unless a fixed vector is used; a fragment
                // exactly at the centre gets no direction, since Unity normalises a near-zero
                // vector to zero.
                Vector3 force = (p._useForceVector ? p._forceVector.normalized : (t.position - p._position).normalized) * p._force;
                Rigidbody parent = meshObject._original.GetComponent<Rigidbody>();
                // With inherited physics (3D only), each fragment takes an equal share of the
                // parent's mass (10 over 4 pieces is 2.5) and adds parent velocity times that mass
                // to its push.
                if (options._inheritParentPhysicsProperty && parent != null && !p._use2DCollision)
                {
                    fragment.fragmentRigidbody.mass = parent.mass / counts[_pieces[i].Key];
                    fragment.fragmentRigidbody.useGravity = parent.useGravity;
                    force += parent.velocity * fragment.fragmentRigidbody.mass;
                }
                Material material = (options._fragmentMaterial != null) ? options._fragmentMaterial : meshObject._material;
                fragment.Explode(piece.ToUnityMesh(), material, force, _task == ETaskType.POST_PROCESS_CRACK);
            }
            for (int i = 0; i < _meshObjects.Count; i++)
            {
                GameObject original = _meshObjects[i]._original;
                // An original that is itself a fragment is deactivated, whatever
                // _destroyOriginalObject says.
                Fragment fragment = original.GetComponent<Fragment>();
                if (fragment != null)
                {
                    fragment.Deactivate();
                }
                else if (p._destroyOriginalObject)
                {
                    Object.Destroy(original);
                }
                else
                {
                    original.SetActive(false);
                }
            }

            _bakeSkinManager.Clear();
            _meshObjects.Clear();
            _pieces.Clear();
            // State is cleared before the queue is told, so a Run called from OnExplosionFinished
            // is not wiped by this reset; the reported time covers every frame since Run.
            _params = null;
            _task = ETaskType.NONE;
            _queue.OnExplosionFinished(p._id, _watch.ElapsedMilliseconds);
        }
    }
}

/*
 * Reads a JSON scene description and applies it to a GameObject hierarchy. Setting Node, directly
 * or through Initialize or LoadFromFileAndInit, builds a SelderexBuilderDocument. The document
 * applies light and occlusion overrides from the metadata. Then, for each entity, it either finds
 * a descendant of BundleAttach with the entity's name or creates one from the entity's transform
 * component, and hands it to a SelderexBuilderEntity. That entity turns each JSON component into
 * Unity components such as lights, colliders, audio sources, video players and meshes, and starts
 * remote downloads as coroutines on this loader. Animation clips found on matched objects are
 * stacked in clips and popped by loop-animation components, and render textures made for videos
 * are released when the loader is disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriviNix;
using LorlaRo;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityEngine.Video;
using Random = UnityEngine.Random;
public class BuilderFileLoader : MonoBehaviour
{
    /// <summary>
    /// Root whose descendants are matched against entity names and under which new entity objects
    /// are created; ParseDocument also adds a SelderexAsset component to it on every parse.
    /// </summary>
    private GameObject _bundleAttach;
    /// <summary>
    /// Last assigned JSON, kept so OnEnable can run a parse that was postponed while the component
    /// was inactive.
    /// </summary>
    private JSONNode  _node;
    /// <summary>
    /// Set to true by SelderexBuilderEntity.ParseEntity when a kept entity added a point, spot or
    /// directional light; nothing in this class resets it.
    /// </summary>
    private bool hasLights             = false;
    /// <summary>
    /// Raised by OnReceivedJSON when JSON arrives while the component is not active and enabled;
    /// OnEnable clears it and parses the stored Node once.
    /// </summary>
    private bool initializeOnFirstEnable = false;
    /// <summary>
    /// Compared against 0.3.0 in ParseDocument to choose how overSetting is read;
    /// LoadFromFileAndInit sets it, while Initialize leaves whatever value it already had.
    /// </summary>
    public Version envVersion;

    public GameObject BundleAttach
    {
        get => _bundleAttach;
        // Replacing the root forgets the recorded paths without deleting their files, so OnDestroy
        // only removes paths recorded after the latest assignment.
        set
        {
            _bundleAttach = value;
            videoSavePaths.Clear();
        }
    }

    public JSONNode Node
    {
        get => _node;
        // Assigning a node parses at once or schedules the parse, so BundleAttach and envVersion
        // must already hold their final values when this setter runs.
        set
        {
            _node = value;
            OnReceivedJSON(_node);
        }
    }

    /// <summary>
    /// Deletes every file listed in videoSavePaths when the loader is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        foreach (var path in videoSavePaths)
        {
            File.Delete(path);
        }

        videoSavePaths.Clear();
    }

    private void OnEnable()
    {
        // One-shot: the flag is cleared before parsing, and because the component is now active,
        // OnReceivedJSON parses instead of deferring again.
        if (initializeOnFirstEnable)
        {
            initializeOnFirstEnable = false;
            OnReceivedJSON(Node);
        }
    }
    
    /// <summary>
    /// Returns each temporary render texture made for flat or 360 videos to Unity's pool and starts
    /// a fresh list, so nothing is released twice.
    /// </summary>
    private void OnDisable()
    {
        if (renderTexturesCached != null && renderTexturesCached.Count > 0)
        {
            foreach (var item in renderTexturesCached)
            {
                RenderTexture.ReleaseTemporary(item);
            }
            renderTexturesCached = new List<RenderTexture>();
        }
    }

    /// <summary>
    /// The root is set before the node because the Node setter parses immediately and the parse
    /// both searches and extends BundleAttach. A null or empty string only swaps the root and
    /// leaves the previous Node untouched.
    /// </summary>
    public void Initialize(string jsonString, GameObject objecto)
    {
        BundleAttach = objecto;
        if (!String.IsNullOrEmpty(jsonString))
            Node = JSON.Parse(jsonString);
    }

    /// <summary>
    /// envVersion is stored before Initialize because ParseDocument reads it during the parse the
    /// Node setter triggers; a missing file only logs an error and changes nothing.
    /// </summary>
    public void LoadFromFileAndInit(string localFileUrl, GameObject objecto, Version envVersion)
    {
        if (File.Exists(localFileUrl))
        {
            this.envVersion = envVersion;
            var expectedJsonString = File.ReadAllText(localFileUrl);
            Initialize(expectedJsonString, objecto);
        }
        else
            Debug.LogError("File doesn't exist: "+localFileUrl);
        
    }

    /// <summary>
    /// Clears the clip stack before every parse so clips from an earlier document are never popped
    /// by the new one. When the component is inactive or disabled the parse is postponed to
    /// OnEnable, because parsing starts coroutines on this component, which Unity refuses while its
    /// GameObject is inactive.
    /// </summary>
    private void OnReceivedJSON(JSONNode node)
    {
        clips.Clear();
        if (isActiveAndEnabled)
        {
            SelderexBuilderDocument document = new SelderexBuilderDocument();
            document.ParseDocument(node, this);
        }
        else
        {
            initializeOnFirstEnable = true;
        }
    }

    /// <summary>
    /// Pops the clip pushed last by ParseDocument; returns null on an empty stack, which
    /// GenerateAnimation reports as an error instead of animating.
    /// </summary>
    public AnimationClip GetTopMostAndDelete()
    {
        if (clips.Count > 0)
        {
            AnimationClip clip = clips.Last();
            clips.Remove(clip);
            return clip;
        }
        
        return null;
    }

    #region Audio

    /// <summary>
    /// Coroutines run on the loader rather than on the entity's object, so they stop if the
    /// loader's GameObject is deactivated or the loader is destroyed.
    /// </summary>
    public void StartAudioLoading(string url, AudioSource audioSource)
    {
        StartCoroutine(GetAudioClip(url, audioSource));
    }

    /// <summary>
    /// Sends a GET with the given download handler and yields until it finishes; callers yield on
    /// this iterator, so they resume only after the download ends, whatever its result.
    /// </summary>
    protected IEnumerator ExecuteRequest(string url, DownloadHandler handler)
    {
        var www     = UnityWebRequest.Get(url);
        www.downloadHandler = handler;
        yield return www.SendWebRequest();
    }

    private IEnumerator GetAudioClip(string url, AudioSource audioSource)
    {
        // The response is decoded as MPEG audio.
        DownloadHandlerAudioClip handler = new DownloadHandlerAudioClip(url, AudioType.MPEG);
        yield return ExecuteRequest(url, handler);
        
        // A clip of zero length leaves the source's current clip in place.
        if (handler.audioClip.length > 0)
        {
            audioSource.clip = handler.audioClip;
            //Plays again for flag "Run when focused" to work
            audioSource.gameObject.SetActive(false);
            audioSource.gameObject.SetActive(true);
        }
    }
    #endregion

    #region Image
    public void StartTextureLoading(string url, MeshFilter filter, Vector3 scale)
    {
        StartCoroutine(GetTexture(url, filter, scale));
    }
    /// <summary>
    /// Builds a quad sized to the image's aspect ratio once the texture arrives; a failed download
    /// is only logged and leaves the filter without a mesh or renderer.
    /// </summary>
    private IEnumerator GetTexture(string url, MeshFilter filter, Vector3 scale)
    {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
        yield return www.SendWebRequest();
         
        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(www.error);
        }
        else
        {
            Texture myTexture = ((DownloadHandlerTexture)www.downloadHandler).texture;
            float myTextureHeight = myTexture.height;
            // Width over height: a 1024×512 image gives 2, so Create3DCanvas makes a quad 1 wide
            // and 0.5 high.
            float myTextureUnity = myTexture.width / myTextureHeight;
           
            // Create3DCanvas gives the quad V coordinates up to 1/ratio; the texture scale below
            // multiplies them back, 0.5 × 2 = 1, so the whole image covers the quad.
            Create3DCanvas(1, 1/ myTextureUnity, Vector3.one, ref filter);

            var renderer = filter.gameObject.AddComponent<MeshRenderer>();
            // A fresh material copied from the BuilderUnlitImageMat resource gives each image its
            // own texture and scale.
            renderer.material = new Material(Resources.Load<Material>("BuilderUnlitImageMat"));
            renderer.material.mainTextureScale = new Vector2(1, myTextureUnity);
            renderer.material.mainTexture = myTexture;
        }
    }
    #endregion
    #region RectImage
    public void StartRectTextureLoading(string url, RectTransform rectT)
    {
        StartCoroutine(GetRectTexture(url, rectT));
    }
    /// <summary>
    /// Only the image's aspect ratio is used: the rect becomes ratio×1, so 1280×720 gives about
    /// 1.78×1, and it gets a black Image; the downloaded texture is not assigned anywhere.
    /// </summary>
    private IEnumerator GetRectTexture(string url, RectTransform rectT)
    {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
        yield return www.SendWebRequest();
         
        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(www.error);
        }
        else
        {
            Texture2D myTexture = ((DownloadHandlerTexture)www.downloadHandler).texture;
            float myTextureHeight = myTexture.height;
            float myTextureUnity = myTexture.width / myTextureHeight;
            rectT.sizeDelta = new Vector2(myTextureUnity , 1 );
            rectT.gameObject.AddComponent<Image>().color = Color.black;
        }
    }
    #endregion
    #region RectVideo
    public void StartRectVideoLoading(string url, VideoPlayer videoPlayer , RectTransform rectT)
    {
        StartCoroutine(GetRectVideo(url, videoPlayer, rectT));
    }
    
    /// <summary>
    /// Waits one frame, then points the player at the URL and subscribes two handlers. Either
    /// handler sizes the rect, adds a black Image and destroys the VideoPlayer, so the player only
    /// serves to learn the video's dimensions.
    /// </summary>
    private IEnumerator GetRectVideo(string url, VideoPlayer videoPlayer, RectTransform rectT)
    {
        yield return null;
        videoPlayer.url = url;
        videoPlayer.renderMode = VideoRenderMode.RenderTexture;
        
        videoPlayer.errorReceived += delegate(VideoPlayer source, string message)
        {
            //Image "Errore" 16:9
            rectT.sizeDelta = new Vector2( 16f / 9f, 1 );
            rectT.gameObject.AddComponent<Image>().color = Color.black;
            // source is the player that raised the error, so the same VideoPlayer is removed as in
            // the success path.
            Destroy(source);
        };
        
        videoPlayer.prepareCompleted += delegate(VideoPlayer player)
        {
            float myTextureHeight = player.height;
            // 1920×1080 gives about 1.78, so the rect becomes 1.78×1.
            float myTextureUnity = player.width / myTextureHeight;
            rectT.sizeDelta = new Vector2( myTextureUnity , 1 );
            rectT.gameObject.AddComponent<Image>().color = Color.black;
            Destroy(videoPlayer);
        };   
    }

    #endregion
    
    #region Video
    public void StartVideoLoading(string url,string file_name, VideoPlayer videoPlayer , ref MeshFilter filter, Vector3 scale, SelderexBuilderEntity.VideoProjectionType projectionType)
    {
        StartCoroutine(GetVideoClip(url,file_name, videoPlayer, filter, scale, projectionType));
    }

    /// <summary>
    /// Waits one frame, adds the renderer at once, and builds the mesh only when the player reports
    /// it is prepared, because the video's width and height are known only then.
    /// </summary>
    private IEnumerator GetVideoClip(string url, string file_name, VideoPlayer videoPlayer, MeshFilter filter, Vector3 scale, SelderexBuilderEntity.VideoProjectionType projectionType)
    {
        yield return null;

        var renderer = filter.gameObject.AddComponent<MeshRenderer>();
        videoPlayer.url = url;
        videoPlayer.renderMode = VideoRenderMode.RenderTexture;
        
        videoPlayer.prepareCompleted += delegate(VideoPlayer player)
        {
            // Flat video: a quad sized as in GetTexture, drawing from a temporary render texture
            // the player writes each frame. A 1920×1080 video gives a ratio of about 1.78, a quad
            // 1 by 0.5625 and a V scale of 1.78. The texture is recorded so OnDisable can release
            // it.
            if (projectionType == SelderexBuilderEntity.VideoProjectionType.Flat)
            {
                float myTextureHeight = player.height;
                float myTextureUnity = player.width / myTextureHeight;
                Create3DCanvas(1, 1 / myTextureUnity, Vector3.one, ref filter);
                renderer.material = new Material(Resources.Load<Material>("BuilderUnlitImageMat"));

                RenderTexture rt = RenderTexture.GetTemporary((int)player.width, (int)player.height, 0);
                renderer.material.mainTexture = rt;
                renderer.material.mainTextureScale = new Vector2(1, myTextureUnity);
                player.targetTexture = rt;
                renderTexturesCached.Add(rt);
            }

            // For 360 video the frame is mapped onto a unit sphere instead of a quad. The sphere's
            // UVs already span 0..1, so the texture is not rescaled.
            if (projectionType == SelderexBuilderEntity.VideoProjectionType.Projection_360)
            {
                float myTextureHeight = player.height;
                float myTextureUnity = player.width / myTextureHeight;
                GenerateSphere(1, 1 / myTextureUnity, Vector3.one, ref filter);
                renderer.material = new Material(Resources.Load<Material>("BuilderUnlitImageMat"));

                RenderTexture rt = RenderTexture.GetTemporary((int)player.width, (int)player.height, 0);
                renderer.material.mainTexture = rt;
                renderer.material.mainTextureScale = Vector2.one;
                player.targetTexture = rt;
                renderTexturesCached.Add(rt);
            }
        };

    }


    #endregion
  
    #region Particle
    public void StartParticleLoader(string url, ParticleSystemRenderer renderer)
    {
        StartCoroutine(GetParticleTexture(url, renderer));
    }

    /// <summary>
    /// Replaces the renderer's material with a fresh copy of BuilderParticlesMat carrying the
    /// downloaded texture; a failed download is only logged and leaves the material as it was.
    /// </summary>
    private IEnumerator GetParticleTexture(string url, ParticleSystemRenderer renderer)
    {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
        yield return www.SendWebRequest();
         
        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(www.error);
        }
        else
        {
            Texture myTexture = ((DownloadHandlerTexture)www.downloadHandler).texture;
            
            renderer.material = new Material(Resources.Load<Material>("BuilderParticlesMat"));
            renderer.material.mainTexture = myTexture;
        }
    }
    #endregion


    /// <summary>
    /// Builds a UV sphere of radius 1 with 32 columns around the Y axis and 16 rows from pole to
    /// pole. The grid holds (32+1)×(16+1) = 561 vertices because the first and last column sit at
    /// the same place but carry U values 0 and 1, so the texture wraps once around; 32×16 quads × 6
    /// gives 3072 triangle indices.
    /// </summary>
    void GenerateSphere(float width, float height, Vector3 scale, ref MeshFilter filter)
    {
        int longitude_segments = 32;
        int latitude_segments = 16;
        float radius = 1.0f;

        Mesh mesh = new Mesh();
        int num_vertices = (longitude_segments + 1) * (latitude_segments + 1);
        Vector3[] vertices = new Vector3[num_vertices];
        Vector2[] uvs = new Vector2[num_vertices];
        int[] triangles = new int[longitude_segments * latitude_segments * 6];

        // longitude_step is the row angle step, π/16, running from 0 at the top pole to π at the
        // bottom; latitude_step is the column step, 2π/32, for one full turn.
        float longitude_step = Mathf.PI / latitude_segments;
        float latitude_step = 2.0f * Mathf.PI / longitude_segments;

        for (int i = 0; i <= latitude_segments; i++)
        {
            for (int j = 0; j <= longitude_segments; j++)
            {
                float lat_angle = i * longitude_step;
                float lon_angle = j * latitude_step;

                float x = radius * Mathf.Sin(lat_angle) * Mathf.Cos(lon_angle);
                float y = radius * Mathf.Cos(lat_angle);
                float z = radius * Mathf.Sin(lat_angle) * Mathf.Sin(lon_angle);

                int vertex_index = i * (longitude_segments + 1) + j;

                vertices[vertex_index] = new Vector3(x, y, z);
                // V runs from 1 at the top pole (i = 0) to 0 at the bottom and U from 0 to 1
                // around, so an equirectangular frame maps with its top row at +Y.
                uvs[vertex_index] = new Vector2((float)j / longitude_segments, 1 - ((float)i / latitude_segments));
            }
        }

        int triangle_index = 0;
        for (int i = 0; i < latitude_segments; i++)
        {
            for (int j = 0; j < longitude_segments; j++)
            {
                // Each quad joins vertex k, the one a row below (k+33), the one below and right
                // (k+34) and the one to the right (k+1) as two triangles.
                int first_vertex = i * (longitude_segments + 1) + j;
                triangles[triangle_index] = first_vertex;
                triangles[triangle_index + 1] = first_vertex + longitude_segments + 1;
                triangles[triangle_index + 2] = first_vertex + longitude_segments + 2;
                triangles[triangle_index + 3] = first_vertex;
                triangles[triangle_index + 4] = first_vertex + longitude_segments + 2;
                triangles[triangle_index + 5] = first_vertex + 1;

                triangle_index += 6;
            }
        }

        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        
        filter.mesh = mesh;
        filter.transform.localScale = scale;
        // Shifts the object by half the given width and height times scale, as Create3DCanvas does
        // for its quad; in the 360 path these are 1 and 1/ratio.
        filter.transform.localPosition = new Vector3(filter.transform.localPosition.x - width * scale.x / 2, filter.transform.localPosition.y - height * scale.y / 2, filter.transform.localPosition.z);
    }

    /// <summary>
    /// Builds a width×height quad with one corner at the local origin, then moves the object back
    /// by half of each side so the quad is centred on where the object was. The triangles are
    /// listed in both windings, so the quad is drawn from the front and from the back.
    /// </summary>
    void Create3DCanvas(float width, float height, Vector3 scale, ref MeshFilter filter)
    {
        var mesh = new Mesh();
        Vector3[] vertices = {
            Vector3.zero,
            new Vector3(0, height, 0),
            new Vector3(width,0,  0),
            new Vector3(width, height, 0),
        };

        int[] triangles = {
            0,
            1,
            2,
            1,
            3,
            2,
            2,
            1,
            0,
            2,
            3,
            1
        };

        mesh.vertices = vertices;
        mesh.triangles = triangles;
        // UVs equal the vertex positions, so V reaches height rather than 1; callers set
        // mainTextureScale.y to the inverse of height to restore the full 0..1 range.
        mesh.uv = new []
        {
            Vector2.zero, 
            new Vector2(0, height), 
            new Vector2(width, 0),
            new Vector2(width, height)
        };
        mesh.RecalculateNormals();
        
        filter.mesh = mesh;
        filter.transform.localScale = scale;
        // With width 1, height 0.5 and unit scale the object moves by (−0.5, −0.25, 0) from its
        // current local position; the shift is relative, so calling this twice moves it twice.
        filter.transform.localPosition = new Vector3(filter.transform.localPosition.x - width * scale.x / 2, filter.transform.localPosition.y - height * scale.y / 2, filter.transform.localPosition.z);

    }
    
    
    /// <summary>
    /// Stack of animation clips taken from matched objects during ParseDocument; loop-animation
    /// components pop from its end through GetTopMostAndDelete.
    /// </summary>
    [Header("Animation")]
    public List<AnimationClip> clips = new List<AnimationClip>();
    /// <summary>
    /// Temporary render textures created for video playback, released and replaced with an empty
    /// list by OnDisable.
    /// </summary>
    protected List<RenderTexture> renderTexturesCached = new List<RenderTexture>();

    /// <summary>
    /// File paths deleted in OnDestroy; the list is emptied, without deleting anything, whenever
    /// BundleAttach is assigned.
    /// </summary>
    private List<string> videoSavePaths = new List<string>();




    /// <summary>
    /// Applies one JSON document to a BuilderFileLoader: metadata first, then each entry of the
    /// entities object. OnReceivedJSON creates a new instance for every parse.
    /// </summary>
    public struct SelderexBuilderDocument
    {
        public string root;
        public JSONNode metadata;
        SelderexAsset selderexAsset;
        /// <summary>
        /// Expects BundleAttach to be set. Reads root and metadata, adds a SelderexAsset to
        /// BundleAttach, applies overrides from metadata.overSetting and then handles the entities;
        /// each entity is parsed inside its own try block, so an exception from one is logged and
        /// the remaining entities are still parsed.
        /// </summary>
        public void ParseDocument(JSONNode node, BuilderFileLoader builderFileLoader)
        {
            // Returns the first component whose name is transform, or null when there is none.
            JSONNode FindTransformComponent(JSONArray components)
            {
                foreach (var component in components)
                {
                    var name = component.Value["name"];
                    if (name != null && name.Value == "transform")
                    {
                        return component.Value;
                    }
                }
                return null;
            }
            
            root = node["root"];
            metadata = node["metadata"];
            // A new document is built for every parse, so this field always starts unset and each
            // parse adds a new SelderexAsset to BundleAttach.
            if (selderexAsset == null)
            {
                selderexAsset = builderFileLoader.BundleAttach.AddComponent<SelderexAsset>();
                selderexAsset.Init();
            }

            if (metadata != null && metadata.HasKey("overSetting"))
            {
                var overSetting = metadata["overSetting"];
                // From 0.3.0 on, the default light is forced on and AR lighting off, and only the
                // shadow overrides are read from overSetting.
                if (builderFileLoader.envVersion >= new Version("0.3.0"))
                {
                    if (selderexAsset.selderexLightModifierData == null)
                    {
                        selderexAsset.selderexLightModifierData = selderexAsset.gameObject.GetOrAddComponent<SelderexLightSettings>();
                    }
                    selderexAsset.selderexLightModifierData.enableSelderexDefaultLight =
                        LightPreferenceSetting.On;
                    selderexAsset.selderexLightModifierData.enableARLightSystem =
                        LightPreferenceSetting.Off;
                    // Shadow enum fields are stored as integers in the JSON and cast directly to
                    // the Unity enums.
                    selderexAsset.selderexLightModifierData.customShadowSettings = (LightPreferenceSetting)overSetting["overCustomShadow"].AsInt;
                    selderexAsset.selderexLightModifierData.setDistance = overSetting["overShadowDistance"].AsBool; 
                    selderexAsset.selderexLightModifierData.shadowDistance = overSetting["overShadowDistanceValue"].AsFloat;
                    selderexAsset.selderexLightModifierData.setProjection = overSetting["overProjection"].AsBool;
                    selderexAsset.selderexLightModifierData.shadowProjection =
                        (ShadowProjection)overSetting["overProjectionValue"].AsInt;
                    selderexAsset.selderexLightModifierData.setResolution = overSetting["overResolution"].AsBool; 
                    selderexAsset.selderexLightModifierData.shadowResolution = (ShadowResolution)overSetting["overResolutionValue"].AsInt;
                }
                else
                {
                    // Before 0.3.0 the default and AR light flags change only when their keys are
                    // present, so absent keys keep the component's existing values; the shadow
                    // fields are read unconditionally.
                    if (selderexAsset.selderexLightModifierData == null)
                    {
                        selderexAsset.selderexLightModifierData = selderexAsset.gameObject.GetOrAddComponent<SelderexLightSettings>();
                    }
                    
                    if (overSetting.HasKey("overDefualtLights"))
                    {
                        selderexAsset.selderexLightModifierData.enableSelderexDefaultLight =
                            (LightPreferenceSetting)overSetting["overDefualtLights"].AsInt;

                    }
                    if (overSetting.HasKey("overArLights"))
                    {
                        selderexAsset.selderexLightModifierData.enableARLightSystem =
                            (LightPreferenceSetting)overSetting["overArLights"].AsInt;
                    }
                
                    selderexAsset.selderexLightModifierData.customShadowSettings = (LightPreferenceSetting)overSetting["overCustomShadow"].AsInt;
                    selderexAsset.selderexLightModifierData.setDistance = overSetting["overShadowDistance"].AsBool; 
                    selderexAsset.selderexLightModifierData.shadowDistance = overSetting["overShadowDistanceValue"].AsFloat;
                    selderexAsset.selderexLightModifierData.setProjection = overSetting["overProjection"].AsBool;
                    selderexAsset.selderexLightModifierData.shadowProjection =
                        (ShadowProjection)overSetting["overProjectionValue"].AsInt;
                    selderexAsset.selderexLightModifierData.setResolution = overSetting["overResolution"].AsBool; 
                    selderexAsset.selderexLightModifierData.shadowResolution = (ShadowResolution)overSetting["overResolutionValue"].AsInt;
                    // The occlusion and walk-mode keys are read only when
                    // overGeolocatedAndroidOcclusion is present; SelderexGeneralSettings is then
                    // fetched or added and given separate AR and remote flags for environment,
                    // human and mesh occlusion.
                    if (overSetting.HasKey("overGeolocatedAndroidOcclusion"))
                    {
                        Debug.LogError("Retrocompatibilità Builder selderexGeneralSettings");

                        if (selderexAsset.selderexGeneralSettings == null)
                        {
                            selderexAsset.selderexGeneralSettings = selderexAsset.gameObject.GetOrAddComponent<SelderexGeneralSettings>();
                        }
                        selderexAsset.selderexGeneralSettings.environmentOcclusionAR =  overSetting["overGeolocatedAndroidOcclusion"].AsBool;
                        selderexAsset.selderexGeneralSettings.automaticStartEnvironmentOcclusionAR =  overSetting["overGeolocatedAndroidAutomaticStart"].AsBool;
                        selderexAsset.selderexGeneralSettings.humanOcclusionAR =  overSetting["overGeolocatediOSHumanOcclusion"].AsBool;
                        selderexAsset.selderexGeneralSettings.automaticStartHumanOcclusionAR =  overSetting["overGeolocatediOSHumanOcclusionAutomaticStart"].AsBool;
                        selderexAsset.selderexGeneralSettings.meshOcclusionAR =  overSetting["overGeolocatediOSLidarMeshOcclusion"].AsBool;
                        selderexAsset.selderexGeneralSettings.automaticStartMeshOcclusionAR =  overSetting["overGeolocatediOSLidarMeshOcclusionAutomaticStart"].AsBool;

                        selderexAsset.selderexGeneralSettings.environmentOcclusionRemote = overSetting["overRemoteAndroidOcclusion"].AsBool;
                        selderexAsset.selderexGeneralSettings.automaticStartEnvironmentOcclusionRemote  = overSetting["overRemoteAndroidAutomaticStart"].AsBool;
                        selderexAsset.selderexGeneralSettings.humanOcclusionRemote = overSetting["overRemoteiOSHumanOcclusion"].AsBool;
                        selderexAsset.selderexGeneralSettings.automaticStartHumanOcclusionRemote = overSetting["overRemoteiOSHumanOcclusionAutomaticStart"].AsBool;
                        selderexAsset.selderexGeneralSettings.meshOcclusionRemote =  overSetting["overRemoteiOSLidarMeshOcclusion"].AsBool;
                        selderexAsset.selderexGeneralSettings.automaticStartMeshOcclusionRemote  = overSetting["overRemoteiOSLidarMeshOcclusionAutomaticStart"].AsBool;
                        selderexAsset.selderexGeneralSettings.walkModeButton =    overSetting["overRemoteWalkMode"].AsBool;

                    }
                
                }
               
            }
            // Iterates the entities object as key/value pairs; each key becomes the ID of its
            // SelderexBuilderEntity.
            foreach (KeyValuePair<string, JSONNode> keyValue in node["entities"])
            {
                try
                {
                    var entity = node["entities"][keyValue.Key];
                    if (entity != null)
                    {
                        string name = entity["name"];

                        // Includes inactive descendants and BundleAttach itself; the first object
                        // in hierarchy order whose name equals the entity name is used, so later
                        // objects with the same name are never matched.
                        Transform[] childerns =
                            builderFileLoader.BundleAttach.GetComponentsInChildren<Transform>(true);
                        GameObject target = null;
                        foreach (var entityObject in childerns)
                        {
                            if (entityObject.name == name)
                            {
                                target = entityObject.gameObject;
                                break;
                            }
                        }

                        if (target != null)
                        {
                            // The clips of the first Animation found in the matched subtree are
                            // pushed before this entity's components run, and that Animation is
                            // disabled; a loop-animation component then pops the last of them and
                            // plays it on a new container.
                            Animation anim = target.GetComponentInChildren<Animation>();
                            if (anim != null)
                            {
                                foreach(AnimationState state in anim)
                                {
                                    builderFileLoader.clips.Add(state.clip);
                                }

                                anim.enabled = false;
                            }

                            var entityObj = new SelderexBuilderEntity(keyValue.Key, target);
                            entityObj.ParseEntity(entity, builderFileLoader);
                        }
                        else
                        {
                            // With no matching object, one is created from the transform
                            // component; an entity without a transform component gets no object
                            // and is skipped.
                            JSONArray components = (JSONArray)entity["components"];
                            var s = components.ToString();
                            var transformComponent = FindTransformComponent(components);
                            if (transformComponent != null)
                            {
                                var propS = transformComponent["props"];
                                
                                var positionProps = propS["position"];
                                var rotationProps = propS["rotation"];
                                var scaleProps = propS["scale"];
                                float posX = positionProps["x"];
                                float posY = positionProps["y"];
                                float posZ = positionProps["z"];
                                float rotX = rotationProps["x"];
                                float rotY = rotationProps["y"];
                                float rotZ = rotationProps["z"];
                                float scaX = scaleProps["x"];
                                float scaY = scaleProps["y"];
                                float scaZ = scaleProps["z"];
                                var go = new GameObject(name);
                               
                                var t = go.transform;
                                // Position and rotation are set in world space before parenting,
                                // and SetParent keeps the world pose. Rotation values are converted
                                // from radians to degrees, as in ParseTransform.
                                t.SetPositionAndRotation(new Vector3(posX, posY, posZ), Quaternion.Euler(rotX * Mathf.Rad2Deg, rotY * Mathf.Rad2Deg, rotZ * Mathf.Rad2Deg));
                                t.localScale = new Vector3(scaX, scaY, scaZ);
                                // Set parent of actual entity
                                t.SetParent(builderFileLoader.BundleAttach.transform);
                                SelderexBuilderEntity entityObj = new SelderexBuilderEntity(keyValue.Key, go);
                                entityObj.ParseEntity(entity, builderFileLoader);
                            }
                        }
                    }

                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }

            }
            
        }

    }
    /// <summary>
    /// Applies one JSON entity to a GameObject: ParseEntity handles a few entity names specially,
    /// sends every other entity's components to GenerateComponent, and destroys the object if any
    /// component marked it for deletion. Downloads go through the BuilderFileLoader stored by
    /// ParseEntity, so no parse method may run before that call.
    /// </summary>
    public class SelderexBuilderEntity
    {
        public BuilderFileLoader builderFileLoader;
        
        public string ID;
        public int index;
        public string name;

        /// <summary>
        /// Object the components are added to: either a matched descendant of BundleAttach or an
        /// object created by ParseDocument.
        /// </summary>
        public GameObject concreteEntity;

        public GameObject ConcreteEntity
        {
            get { return concreteEntity; }
        }

        /// <summary>
        /// Set once any component marks the entity for deletion; checked at the end of ParseEntity.
        /// </summary>
        public bool isToDelete;
        /// <summary>
        /// Set by ParseLight for point, spot and directional lights and copied to the loader's flag
        /// when the entity is kept.
        /// </summary>
        public bool hasLights;
        /// <summary>
        /// Pose read from the transform component plus a per-component delete flag, passed by
        /// reference through GenerateComponent so later components can read the pose.
        /// </summary>
        public struct MetadataComponent
        {
            public bool frameForDelete;
            public Vector3 componentPosition;
            public Vector3 componentRotationEuler;
            public Vector3 componentScale;

            public MetadataComponent(bool toDelete = false)
            {
                frameForDelete = toDelete;
                componentPosition = Vector3.zero;
                componentRotationEuler = Vector3.zero;
                componentScale = Vector3.one;
            }
        }
        
        /// <summary>
        /// Serialized lists of accepted file extensions per kind of media.
        /// </summary>
        [Header("Supported extensions")]
        [SerializeField] string[] supportedImageExtensions =
            new[] { "png", "jpg", "jpeg" };
        [SerializeField] string[] supportedAudioExtensions =
            new[] { "mp3" };
        [SerializeField] string[] supportedAssetBundleExtensions =
            new[] { "unity3d" };
        [SerializeField] string[] supportedGlbExtensions =
            new[] { "glb", "gltf" };
        [SerializeField] string[] supportedVideoExtensions =
            new[] { "mp4" };

        /// <summary>
        /// Chooses the mesh GetVideoClip builds: a flat quad or a unit sphere.
        /// </summary>
        public enum VideoProjectionType
        {
            Flat = 0,
            Projection_360 = 1,
        }
        /// <summary>
        /// name and index stay empty and zero until ParseEntity reads them from the JSON.
        /// </summary>
        public SelderexBuilderEntity(string ID, GameObject concreteEntity)
        {
            this.ID = ID;
            this.concreteEntity = concreteEntity;
            this.index = 0;
            this.name = "";
            this.isToDelete = false;
        }

        /// <summary>
        /// Stores the loader for later downloads, reads the name and index, and handles three names
        /// before the general component loop.
        /// </summary>
        public void ParseEntity(JSONNode node, BuilderFileLoader builderFileLoader)
        {
            this.builderFileLoader = builderFileLoader;
            name = node["name"];
            index = node["index"];
            // Bounds_Hexagon entities are destroyed without parsing their components.
            if (name == "Bounds_Hexagon")
            {
                Destroy(ConcreteEntity);
                return;
            }
            // Poap_Dispenser gets a touch listener and is then parsed like any other entity.
            if (name == "Poap_Dispenser")
            {
                PoapBridge.AttachPoapTouchListener(ConcreteEntity);
            }
            // Screenshare entities become a world-space canvas: only their first video component
            // is read, as a rect video, and the general component loop below is skipped.
            if (name == "Screenshare")
            {
                foreach (JSONNode component in node["components"])
                {
                    if (component["name"] == "video")
                    {
                        ParseRectVideo(component["props"], ConcreteEntity);
                        break;
                    }
                }
                ConcreteEntity.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
                ConcreteEntity.AddComponent<CanvasRenderer>();
                ConcreteEntity.AddComponent<SelderexArWorldCanvas>();
                OverLiveBridge.AttachScreenShare(ConcreteEntity);

                if (isToDelete)
                    Destroy(ConcreteEntity);
                else
                {
                    if (hasLights)
                    {
                        builderFileLoader.hasLights = true;
                    }
                }
                return;
            }
            // new MetadataComponent() with no arguments uses the struct's default initialization,
            // not the constructor with the optional parameter, so every field starts zeroed, scale
            // included, until a transform component fills them.
            MetadataComponent metadata = new MetadataComponent();
            foreach (JSONNode component in node["components"])
            {
                // GenerateComponent clears frameForDelete on each call, so the flag is OR-ed into
                // isToDelete after every component. Components run in array order, so lights,
                // images and videos see the pose only when the transform component comes earlier.
                GenerateComponent(component, concreteEntity, ref metadata);
                isToDelete |= metadata.frameForDelete;
            }
            
            // EnvironmentNFTItem_Builder is present here if an isControllable component added it
            // or the object already had one; it receives the entity ID, the name and the src of
            // the first gltf-model component.
            if (ConcreteEntity.TryGetComponent<EnvironmentNFTItem_Builder>(out var nft))
            {
                nft.ObjectId = ID;
                nft.ObjectName = node["name"];
                foreach (JSONNode component in node["components"])
                {
                    if (component["name"] == "gltf-model")
                    {
                        JSONNode props = component["props"];
                        nft.UrlSource = props["src"];

                        nft.Assetype = AssetType.Glb;
                        break;
                    }
                }
            }

            // Deletion takes precedence: a deleted entity never raises the loader's hasLights.
            if (isToDelete)
                Destroy(concreteEntity);
            else
            {
                if (hasLights)
                {
                    builderFileLoader.hasLights = true;
                }
            }
        }

        /// <summary>
        /// Dispatches one component by name. skybox, ground-plane and particle-emitter mark the
        /// entity for deletion; visible, spawner, group and unknown names add nothing.
        /// </summary>
        private void GenerateComponent(JSONNode node, GameObject obj,
            ref MetadataComponent metadata)
        {
            metadata.frameForDelete = false;
            JSONNode props = node["props"];
           
            string componentName = node["name"];
            switch (componentName)
            {
                case "transform":
                    ParseTransform(props, ref metadata);
                    break;
                case "skybox":
                    metadata.frameForDelete = true;
                    break;
                case "point-light":
                    ParseLight(props, LightType.Point, obj, metadata.componentRotationEuler);
                    break;
                case "directional-light":
                    ParseLight(props, LightType.Directional, obj, metadata.componentRotationEuler);
                    break;
                case "spot-light":
                    ParseLight(props, LightType.Spot, obj, metadata.componentRotationEuler);
                    break;
                case "ambient-light":
                case "hemisphere-light":
                    ParseAmbientLight(props, obj);
                    break;
                case "image":
                    ParseImage(props, obj, metadata.componentScale);
                    break;
                case "audio":
                    ParseAudio(props, obj);
                    break;
                case "video":
                    ParseVideo(props, componentName, obj, metadata.componentScale);
                    break;
                case "link-collider":
                case "box-collider":
                    ParseColldier(props,obj);
                    break;
                case "simple-water":
                    ParseSimpleWater(props, obj);
                    break;
                case "loop-animation":
                    // Takes the clip pushed last to the loader, which comes from an earlier entity
                    // when this entity's object had no Animation.
                    GenerateAnimation(builderFileLoader.GetTopMostAndDelete(), obj);
                    break;
                case "ground-plane":
                case "particle-emitter":
                    metadata.frameForDelete = true;
                    break;
                case "isControllable":
                    obj.AddComponent<EnvironmentNFTItem_Builder>();
                    break;
                case "visible":
                case "spawner":
                case "group":
                default:
                    break;
            }
        }

        private void GenerateAnimator(AnimationClip clip, GameObject obj)
        {
        }
        /// <summary>
        /// Inserts a container between obj and its parent, placed at obj's world position and
        /// rotation, and plays the clip on the container, so the keyframes move the container and
        /// obj follows with its own pose intact. The clip is added under its own name, rewound and
        /// played at once.
        /// </summary>
        private void GenerateAnimation(AnimationClip clip, GameObject obj)
        {
            if (clip != null) {
                var anc                        = new GameObject("AnimationContainer");
                anc.transform.position = obj.transform.position;
                anc.transform.rotation = obj.transform.rotation;
                anc.transform.localScale = obj.transform.localScale;
                // Setting transform.parent keeps world placement, so the container stays where obj
                // was; obj is then moved under it with its world pose unchanged.
                anc.transform.parent = obj.transform.parent;
                obj.transform.parent = anc.transform;
                Animation animation             = anc.AddComponent<Animation>();
                animation.AddClip(clip, clip.name);
                animation.clip = clip;
                animation.playAutomatically = true;
                animation.Rewind();
                animation.Play(clip.name);
            }
            else
                Debug.LogError("Clip is null DARIO ti prego indaga perche mai");
        }
        /// <summary>
        /// Rotation arrives in radians and is stored in degrees, so π/2 becomes 90; position and
        /// scale are copied as they are.
        /// </summary>
        private void ParseTransform(JSONNode props, ref MetadataComponent metadata)
        {
            metadata.componentPosition = new Vector3(
                                       props["position"]["x"], props["position"]["y"],
                                       props["position"]["z"]);
            metadata.componentRotationEuler = new Vector3(
                props["rotation"]["x"]*Mathf.Rad2Deg, props["rotation"]["y"]*Mathf.Rad2Deg, props["rotation"]["z"]*Mathf.Rad2Deg);
            metadata.componentScale = new Vector3(
                props["scale"]["x"], props["scale"]["y"], props["scale"]["z"]);
        }

        /// <summary>
        /// Every link-collider or box-collider gets a BoxCollider; when clickable is true the
        /// collider becomes a trigger and a TouchableOpenUrlBehaviour opens clickableUrl.
        /// </summary>
        private void ParseColldier(JSONNode props, GameObject obj)
        {
            var collider = obj.AddComponent<BoxCollider>();
            if (!string.IsNullOrEmpty(props["clickable"]) && props["clickable"].AsBool)
            {
                collider.isTrigger = true;
                var touch = obj.AddComponent<TouchableOpenUrlBehaviour>();
                touch.useUrl = true;
                touch.url = props["clickableUrl"];
            }
        }
        /// <summary>
        /// Adds a 10×10 horizontal plane with the BuilderWaterSimple material tinted by the hex
        /// color, then negates the object's Y scale, mirroring it vertically.
        /// </summary>
        private void ParseSimpleWater(JSONNode props, GameObject obj)
        {
            var renderer = CreatePlane(obj , 10 , 10, "Materials/BuilderWaterSimple");
            renderer.material.color = HexToColor(props["color"]);
            obj.transform.localScale = new Vector3(obj.transform.localScale.x, -obj.transform.localScale.y,
                obj.transform.localScale.z);
        }
      
        /// <summary>
        /// x and z are integers, so halving uses integer division: 10 gives corners at ±5, while an
        /// odd 5 would give ±2. The four corners lie in the XZ plane at y = 0, and the two
        /// triangles share the 0–2 diagonal. The UV entries are Vector3 values converted to
        /// Vector2, dropping z.
        /// </summary>
        private MeshRenderer CreatePlane(GameObject obj,int x, int z, string material) {
            MeshFilter mesh = obj.AddComponent<MeshFilter> ();
            MeshRenderer renderer = obj.AddComponent<MeshRenderer>();
            Mesh msh = new Mesh ();
            msh.vertices = new Vector3[] {
                new Vector3 (-x / 2, 0f, -z / 2),
                new Vector3 (x / 2, 0f, -z / 2),
                new Vector3 (x / 2, 0f, z / 2),
                new Vector3 (-x / 2, 0f, z / 2)
            };
            msh.uv = new Vector2[] {
                new Vector3(1, 0),
                new Vector3(1, 1),
                new Vector3(0, 1),
                new Vector3(0, 0)
            };
            msh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
            mesh.mesh = msh;
            msh.RecalculateBounds ();
            msh.RecalculateNormals ();

            // The loaded resource is assigned as it is; reading renderer.material afterwards, as
            // ParseSimpleWater does, gives this renderer its own copy.
            renderer.material = Resources.Load<Material>(material);
            return renderer;
        }

        /// <summary>
        /// Removes every '#', then reads only the first six hex digits, so alpha digits are
        /// ignored: #FF8000 gives (1, 0.502, 0). Fewer than six digits or non-hex characters throw,
        /// which ParseDocument's per-entity catch logs.
        /// </summary>
        public static Color HexToColor(string hexString)
        {
            if (hexString.IndexOf('#') != -1)
                hexString = hexString.Replace("#", "");

            int r = 0, g = 0, b = 0;

            r = int.Parse(hexString.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            g = int.Parse(hexString.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            b = int.Parse(hexString.Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);

            return new Color(r / 255.0f, g / 255.0f, b / 255.0f);
        }
        /// <summary>
        /// ambient-light and hemisphere-light components add nothing to the object; only an error
        /// is logged.
        /// </summary>
        private void ParseAmbientLight(JSONNode node, GameObject obj)
        {
            Debug.LogError("Ambient Light non gesitita DARIO - Parlare con fabio");
        }
        /// <summary>
        /// Adds a Light with Unity's defaults, restricts it to the forced environment light layers
        /// and rescales the JSON intensity per type; lights marked arLight are also handed to the
        /// AR light bridge.
        /// </summary>
        private Light ParseLight(JSONNode node, LightType type, GameObject obj, Vector3 rotationToFix)
        {
            var light          = obj.AddComponent<Light>();
            light.Reset();
            light.type = type;
            light.color  = HexToColor(node["color"]);
            light.intensity = node["intensity"].AsFloat;
            light.cullingMask = (int) LightSettingManager.main.ForcedEnvLightLayers;
            if (node.HasKey("arLight") && node["arLight"].AsBool)
            {
                //Non applicare luci se rileva luci ar nell ambiente
                ArBridge.AttachArLight(obj, light, -1f);
            }
            // Point intensities above 1 are compressed: 6 becomes 1 + 6/5 = 2.2, while 0.8 stays
            // 0.8.
            if (type == LightType.Point)
            {
                if (light.intensity > 1f)
                {
                   light.intensity = 1.0f + light.intensity / 5;
                }
                hasLights = true;
            }

            if (type == LightType.Spot)
            {
                // Spot intensity is divided by 20, so 20 becomes 1; directional intensity below is
                // halved.
                light.intensity /= 20.0f;
                hasLights = true;
            }

            if (type == LightType.Directional)
            {
                light.intensity /= 2.0f;
                hasLights = true;
            }
          

            // A range of 0 becomes 10. Cone angles arrive as half-angles in radians and are turned
            // into full angles in degrees: 0.5 rad gives 0.5 × 57.3 × 2 ≈ 57.3°.
            light.range =  node["range"].AsFloat == 0f?10f:node["range"].AsFloat;
            light.innerSpotAngle =  node["innerConeAngle"].AsFloat * Mathf.Rad2Deg * 2f;
            light.spotAngle =  node["outerConeAngle"].AsFloat* Mathf.Rad2Deg * 2f;
            light.shadowBias = node["shadowBias"].AsFloat;
            // Bias is clamped to at least 0.01, so 0 or negative values become 0.01.
            light.shadowBias = Mathf.Clamp(light.shadowBias, 0.01f, Mathf.Infinity);
           
            light.shadows =   LightShadows.Soft;
            
            return light;
        }

        /// <summary>
        /// Copies playback and distance settings and maps the distance model: linear to Linear,
        /// inverse to Logarithmic, exponential to Custom, anything else keeps the AudioSource
        /// default. The download starts only for a non-empty src, but the source is registered with
        /// EnvironmentSoundManager in every case.
        /// </summary>
        private AudioSource ParseAudio(JSONNode node, GameObject obj)
        {
            var source = obj.AddComponent<AudioSource>();
            source.playOnAwake = node["autoPlay"].AsBool;
            source.loop = node["loop"].AsBool;
            source.volume = node["volume"].AsFloat;
            source.maxDistance = node["maxDistance"].AsFloat;
            string distanceModel = (node["distanceModel"]);
            switch (distanceModel)
            {
                case "linear":
                    source.rolloffMode = AudioRolloffMode.Linear;
                    break;
                case "inverse":
                    source.rolloffMode = AudioRolloffMode.Logarithmic;
                    break;
                case "exponential":
                    source.rolloffMode = AudioRolloffMode.Custom;
                    break;
                
            }
            
            source.minDistance = node["refDistance"].AsFloat;
            if (!string.IsNullOrEmpty(node["src"]))
            {
                builderFileLoader.StartAudioLoading(node["src"], source);
            }
            var audioComponent = source.gameObject.AddComponent<AudioSourceBehaviour>();
            audioComponent.Init(source);
            EnvironmentSoundManager.main.AddEnvAudio(audioComponent, true);
            
            return source;
        }

        /// <summary>
        /// Mirrors the entity on X by negating its local X scale, then puts the picture on a child
        /// named Content at the entity's origin and on its layer; the mesh and renderer are added
        /// by GetTexture only when the download succeeds.
        /// </summary>
        private void ParseImage(JSONNode node, GameObject obj, Vector3 scale)
        {
            obj.transform.localScale = new Vector3(-obj.transform.localScale.x, obj.transform.localScale.y,
                obj.transform.localScale.z);
            var content = new GameObject("Content");
            content.transform.SetParent(obj.transform);
            content.transform.localPosition = Vector3.zero;
            content.transform.localRotation = Quaternion.identity;
            content.layer = obj.layer;

            var filter = content.AddComponent<MeshFilter>();

            if (!string.IsNullOrEmpty(node["src"]))
            {
                builderFileLoader.StartTextureLoading(node["src"], filter, scale);
            }
        }

        /// <summary>
        /// Mirrors on X like ParseImage and sizes a RectTransform on the object itself from the
        /// image's aspect ratio through GetRectTexture.
        /// </summary>
        public void ParseRectImage(JSONNode node, GameObject obj)
        {
            obj.transform.localScale = new Vector3(-obj.transform.localScale.x, obj.transform.localScale.y,
                obj.transform.localScale.z);
            RectTransform rectT = obj.GetOrAddComponent<RectTransform>();
            if (!string.IsNullOrEmpty(node["src"]))
            {
                builderFileLoader.StartRectTextureLoading(node["src"], rectT); 
            }
        }
        /// <summary>
        /// Mirrors on X, adds a RectTransform and, when src is set, a URL VideoPlayer with autoplay
        /// and loop from the JSON; GetRectVideo then sizes the rect from the video and destroys the
        /// player.
        /// </summary>
        public void ParseRectVideo(JSONNode node, GameObject obj)
        {
            obj.transform.localScale = new Vector3(-obj.transform.localScale.x, obj.transform.localScale.y,
                obj.transform.localScale.z);
            RectTransform rectT = obj.GetOrAddComponent<RectTransform>();
            if (!string.IsNullOrEmpty(node["src"]))
            {
                VideoPlayer player = obj.AddComponent<VideoPlayer>();
                player.playOnAwake = node["autoPlay"].AsBool;
                player.isLooping = node["loop"].AsBool;
                player.source = VideoSource.Url;
                builderFileLoader.StartRectVideoLoading(node["src"], player, rectT);
            }
        }

        /// <summary>
        /// Creates a Content child that holds the VideoPlayer, the mesh filter and an AudioSource;
        /// the audio settings use the same mapping as ParseAudio. The projection value
        /// 360-equirectangular selects a sphere and any other value a flat quad; the mesh itself is
        /// built in GetVideoClip once the player is prepared.
        /// </summary>
        private void ParseVideo(JSONNode node,string file_name, GameObject obj, Vector3 scale)
        {
            obj.transform.localScale = new Vector3(-obj.transform.localScale.x, obj.transform.localScale.y,
                obj.transform.localScale.z);
            var content = new GameObject("Content");
            content.transform.SetParent(obj.transform);
            content.transform.localPosition = Vector3.zero;
            content.transform.localRotation = Quaternion.identity;
            content.layer = obj.layer;
            var player = content.AddComponent<VideoPlayer>();
            var filter = content.AddComponent<MeshFilter>();
            var audioSource = content.AddComponent<AudioSource>();
           
            var url = node["src"];
            
            player.playOnAwake = node["autoPlay"].AsBool;
            player.isLooping = node["loop"].AsBool;
            
            player.audioOutputMode = VideoAudioOutputMode.AudioSource;
            // Track 0 of the video is routed to the AudioSource so the spatial settings below
            // apply to the video's sound.
            player.SetTargetAudioSource(0, audioSource);
            
            
            
            player.source = VideoSource.Url;

            audioSource.volume = node["volume"].AsFloat;
            audioSource.playOnAwake = node["autoPlay"].AsBool;
            audioSource.loop = node["loop"].AsBool;
            audioSource.maxDistance = node["maxDistance"].AsFloat;
            string distanceModel = (node["distanceModel"]);
            switch (distanceModel)
            {
                case "linear":
                    audioSource.rolloffMode = AudioRolloffMode.Linear;
                    break;
                case "inverse":
                    audioSource.rolloffMode = AudioRolloffMode.Logarithmic;
                    break;
                case "exponential":
                    audioSource.rolloffMode = AudioRolloffMode.Custom;
                    break;
                
            }
            audioSource.minDistance = node["refDistance"].AsFloat;
            EnvironmentSoundManager.main.AddEnvVideoAudio(audioSource, true);
            
            VideoProjectionType projectionType;
            string videoProjection = node["projection"];
            if(videoProjection == "360-equirectangular")
            {
                projectionType = VideoProjectionType.Projection_360;
            }
            else
            {
                projectionType = VideoProjectionType.Flat;
            }
            
            if (!string.IsNullOrEmpty(url))
            {
                builderFileLoader.StartVideoLoading(node["src"],file_name, player, ref filter, scale, projectionType);
            }
        }
        
        /// <summary>
        /// Builds a looping ParticleSystem from the JSON: a blended gradient of start, middle and
        /// end colors used for both start color and color over lifetime, size range, lifetime,
        /// particle count, and a texture downloaded for the renderer.
        /// </summary>
        private void ParseParticles(JSONNode node, GameObject obj)
        {
            var particle    = obj.AddComponent<ParticleSystem>();
            var main = particle.main;

            string texture = node["src"];
    
            Color startColor = HexToColor(node["startColor"]);
            Color middleColor =HexToColor(node["middleColor"]);
            Color endColor = HexToColor(node["endColor"]);
            
            Gradient gradient = new Gradient();
            gradient.colorKeys = new GradientColorKey[]
            {
                new GradientColorKey(startColor, 0.0f),
                new GradientColorKey(middleColor, 0.5f),
                new GradientColorKey(endColor, 1.0f)
            };
            gradient.alphaKeys = new GradientAlphaKey[]
            {
                new GradientAlphaKey(node["startOpacity"].AsFloat, 0.0f),
                new GradientAlphaKey(node["middleOpacity"].AsFloat, 0.0f),
                new GradientAlphaKey(node["endOpacity"].AsFloat, 0.0f)
            };
            gradient.mode = GradientMode.Blend;
            main.startColor = new ParticleSystem.MinMaxGradient(gradient);
            var colorOverLifetimeModule = particle.colorOverLifetime;
            colorOverLifetimeModule.enabled = true;
            
            colorOverLifetimeModule.color = new ParticleSystem.MinMaxGradient(gradient);
            
            float size     = node["startSize"].AsFloat;
            float endSize     = node["endSize"].AsFloat;
            float sizeRandomness     = node["sizeRandomness"].AsFloat;
            // Start size is a random range from startSize to startSize + sizeRandomness: 1 and 0.5
            // give 1 to 1.5.
            main.startSize = new ParticleSystem.MinMaxCurve(size, size + sizeRandomness);
            var sizeOverLifetime = particle.sizeOverLifetime;
            sizeOverLifetime.enabled = true;
            sizeOverLifetime.size = new ParticleSystem.MinMaxCurve(size, size + sizeRandomness);
            float ageRandom  =    node["ageRandomness"].AsFloat;
            float lifeTime   =  node["lifetime"].AsFloat;
            float lifetimeRandomness   =      node["lifetimeRandomness"].AsFloat;

            main.startLifetime = lifeTime;
            main.startLifetimeMultiplier = lifetimeRandomness;
         
            
            var startVelocity  =  new Vector3(node["startVelocity"]["x"], node["startVelocity"]["y"],
                node["startVelocity"]["z"]);
            var endVelocity  =  new Vector3(node["endVelocity"]["x"], node["endVelocity"]["y"],
                node["endVelocity"]["z"]);

            var angularVelocity  =     node["angularVelocity"].AsFloat;
            var colorCurve    =   node["colorCurve"];
            var sizeCurve  =   node["sizeCurve"];
            var velocityCurve  =     node["velocityCurve"];


            main.maxParticles = node["particleCount"].AsInt;
            main.scalingMode = ParticleSystemScalingMode.Hierarchy;
            main.playOnAwake = true;
            main.loop  = true;

            ParticleSystem.Particle[] particles = new ParticleSystem.Particle[main.maxParticles];

            for (int i = 0; i < particles.Length; i++)
            {
                particles[i].velocity = startVelocity;
                particles[i].angularVelocity = angularVelocity;
            }
            // Adding a ParticleSystem also adds a ParticleSystemRenderer, which is the renderer
            // the texture download later receives.
            var particlerenderer = obj.GetComponent<ParticleSystemRenderer>();
            if (!string.IsNullOrEmpty(texture))
            {
                builderFileLoader.StartParticleLoader(texture, particlerenderer);
            }
            particle.Play();
        }
    }
}

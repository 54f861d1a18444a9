using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MDeviceCameraView : DockStation.Module,IDeviceCameraView
{
    //--------------------------------------------------------------------
    // PUBLIC
    //--------------------------------------------------------------------
    public WebCamTexture webCamTexture;
    public RawImage imgCam;
    RectTransform imgCamRect;
    CanvasScaler canvasScaler;
    public int camDeviceInEditor = 0;
    public bool autoDetectCheckRotation = true;
    public bool enableAutoCheckRotation = false;
    public float checkRefreshTime = 0.1f;
    public bool isIOS = false;

    public Text txtInfoOut;

    //--------------------------------------------------------------------
    //
    //--------------------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();

        RegisterInterfaces(typeof(IDeviceCameraView));

        if (autoDetectCheckRotation)
        {
            enableAutoCheckRotation =
            (
                (Screen.autorotateToPortrait && Screen.autorotateToPortraitUpsideDown && !Screen.autorotateToLandscapeLeft && !Screen.autorotateToLandscapeRight)
                ||
                (!Screen.autorotateToPortrait && !Screen.autorotateToPortraitUpsideDown && Screen.autorotateToLandscapeLeft && Screen.autorotateToLandscapeRight)
            );
        }

        //auto check
        if (enableAutoCheckRotation) StartCoroutine(AutoCheckDeviceRotation());
    }

    void OnRectTransformDimensionsChange()
    {
        if (webCamTexture == null || !canvasScaler) return;

        switch (Input.deviceOrientation)
        {
            case DeviceOrientation.LandscapeLeft:
                canvasScaler.referenceResolution = new Vector2(webCamTexture.width, webCamTexture.height);
                imgCamRect.localEulerAngles = Vector3.zero;
                break;
            case DeviceOrientation.LandscapeRight:
                canvasScaler.referenceResolution = new Vector2(webCamTexture.width, webCamTexture.height);
                imgCamRect.localEulerAngles = new Vector3(0, 0, -180);
                break;
            case DeviceOrientation.Portrait:
                canvasScaler.referenceResolution = new Vector2(webCamTexture.height, webCamTexture.width);
                imgCamRect.localEulerAngles = new Vector3(0, 0, -90);
                break;
            case DeviceOrientation.PortraitUpsideDown:
                canvasScaler.referenceResolution = new Vector2(webCamTexture.height, webCamTexture.width);
                imgCamRect.localEulerAngles = new Vector3(0, 0, -270);
                break;
            default:
                canvasScaler.referenceResolution = new Vector2(webCamTexture.width, webCamTexture.height);
                imgCamRect.localEulerAngles = Vector3.zero;
                break;
        }

        //Debug
        if (txtInfoOut && canvasScaler) txtInfoOut.text = Screen.width + "x" + Screen.height + "\n" + canvasScaler.referenceResolution + "\n" + Input.deviceOrientation + "\n" + imgCamRect.localEulerAngles;
    }

    IEnumerator AutoCheckDeviceRotation()
    {
        var devOr = Input.deviceOrientation;
        while (true)
        {
            yield return new WaitForSeconds(checkRefreshTime);

            if (devOr != Input.deviceOrientation)
            {
                devOr = Input.deviceOrientation;

                if
                (
                    (Screen.autorotateToPortrait && devOr == DeviceOrientation.Portrait)
                    ||
                    (Screen.autorotateToLandscapeLeft && devOr == DeviceOrientation.LandscapeLeft)
                    ||
                    (Screen.autorotateToPortraitUpsideDown && devOr == DeviceOrientation.PortraitUpsideDown)
                    ||
                    (Screen.autorotateToLandscapeRight && devOr == DeviceOrientation.LandscapeRight)
                )
                    OnRectTransformDimensionsChange();
            }
        }
    }

    //--------------------------------------------------------------------
    //
    //--------------------------------------------------------------------
    protected override bool Initialization()
    {
        bool ret = base.Initialization();

        canvasScaler = GetComponent<CanvasScaler>();
        imgCam = GetComponentInChildren<RawImage>();
        imgCamRect = imgCam.gameObject.GetComponent<RectTransform>();

        return ret;
    }

    //device
    void InitCam()
    {
        if (isIOS) Debug.Log("ios - flipping camera preview");

        int camDevice = 0;
#if UNITY_EDITOR
        camDevice = camDeviceInEditor;
#endif

        //check camNum
        if (camDevice > WebCamTexture.devices.Length - 1)
        {
            camDevice = 0;
            Debug.LogError("Bad camera num", this);
        }

        //create cam...
        if (WebCamTexture.devices.Length > 0) webCamTexture = new WebCamTexture(WebCamTexture.devices[camDevice].name);
        else webCamTexture = new WebCamTexture();

        Debug.Log("Camera devices:");
        foreach (var cam in WebCamTexture.devices) Debug.Log(cam.name);

        imgCam.texture = webCamTexture;
        imgCam.material.mainTexture = webCamTexture;

        FitCanvasScaler();
    }

    void FitCanvasScaler()
    {
        StartCoroutine(CanvasScalerFitter());
    }

    IEnumerator CanvasScalerFitter()
    {
        bool done = false;
        while (!done)
        {
            yield return new WaitForEndOfFrame();

            done = webCamTexture.width > 16 && webCamTexture.height > 16;
        }

        imgCam.SetNativeSize();

        OnRectTransformDimensionsChange();

        Debug.Log("Done!");
    }

    //--------------------------------------------------------------------
    //
    //--------------------------------------------------------------------
    #region Interface
    public override void LaunchModule() { }

    public void Show(bool bShow)
    {
        if (webCamTexture == null) InitCam();
        if (bShow) webCamTexture.Play();
        else webCamTexture.Pause();
    }

    public void Stop()
    {
        if (webCamTexture == null) InitCam();
        webCamTexture.Stop();
    }

    #endregion

    void IDeviceCameraView.Show(bool bShow)
    {
        Show(bShow);
    }

    void IDeviceCameraView.Stop()
    {
        Stop();
    }
}

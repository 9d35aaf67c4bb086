using System;
using System.Diagnostics;
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using MfUnity.Extensions;
using MfUnity.ThirdParty.MfAmazon;
using MfUnity.ThirdParty.MfPrime31;
using MfUnity.UI.UIAnim;
using UnityEngine;
using System.Collections;
using MfThirdPart.wikiunity3d;
using System.IO;
using MfApp = MfUnity.MfApp;

public class PhotoOptionsPopup : Popup
{
    public UIAnim CloseUIAnim;

    Vector2 MaxPhotoSize = new Vector2(512f, 512f);
    bool CropToSquare;

    LoadingPopup Loading;
    Action<string> OnPhotoUpload;
    Action OnUploadFailure;

    public void Initialize(Action<string> onPhotoUpload, Action onUploadFailure = null, bool cropToSqaure = false, float maxPhotoSize = 512f)
    {
        this.OnPhotoUpload = onPhotoUpload;
        this.OnUploadFailure = onUploadFailure;
        this.CropToSquare = cropToSqaure;

        this.MaxPhotoSize = new Vector2(maxPhotoSize, maxPhotoSize);

        MfAmazon.Initialize();
    }

    public void OnAlbumClicked()
    {
        App.Inst.SetCustomReloginOnMinimizeDuration(300);
        this.PickPhotoOnDevice(PhotoPickerTypes.Album);
    }

    public override void OnBackClicked()
    {
        var loading = LoadingPopup.Create();
        this.CloseUIAnim.Animate(() =>
        {
            loading.Close();
            CloseSet();
        });
    }

    public void OnCameraClicked()
    {
        App.Inst.SetCustomReloginOnMinimizeDuration(300);
        this.PickPhotoOnDevice(PhotoPickerTypes.Camera);
    }

    static Vector2 GetImageSize(string file_path)
    {
        var image_size = Vector2.zero;
#if UNITY_ANDROID
        image_size = Prime31.EtceteraAndroid.getImageSizeAtPath(file_path);
#endif
        return image_size;
    }

    static void MakeImageSquare(string file_path)
    {
        if (String.IsNullOrEmpty(file_path) || !File.Exists(file_path))
        {
            return;
        }

        //Get the size of the photo to see if operation is needed
        Texture2D texture = null;
        var imageSize = GetImageSize(file_path);

        //On some devices, we cannot get the width and heigh from the gallery image A77
        if (imageSize.x <= 0 || imageSize.y <= 0)
        {
            texture = Texture2DFromFilePath(file_path);
            imageSize.x = texture.width;
            imageSize.y = texture.height;
        }

        //Image is already square, do nothing
        if ((int)imageSize.x == (int)imageSize.y)
        {
            if (texture != null)
            {
                UnityEngine.Object.DestroyImmediate(texture);
            }
            return;
        }

        //&& texture == null means that we don't have the size of the image yet on some devices,
        //  lets use the Texture2D data to get the texture but this solution increase a lot the memory usage.
        if (texture == null)
        {
            texture = Texture2DFromFilePath(file_path);
        }

        //pad the image to a square, keeping the original centered on a white background.
        var width = texture.width;
        var height = texture.height;
        var size = Mathf.Max(width, height);

        var originalPixels = texture.GetPixels();

        //Resize the texture
        texture.Resize(size, size, TextureFormat.RGB24, false);

        var xOffset = (size - width) / 2;
        var yOffset = (size - height) / 2;

        for (var y = 0; y < size; ++y)
        {
            var relativeY = y - yOffset;
            for (var x = 0; x < size; ++x)
            {
                var relativeX = x - xOffset;
                if (relativeY >= 0 && relativeY < height && relativeX >= 0 && relativeX < width)
                {
                    texture.SetPixel(x, y, originalPixels[relativeX + relativeY * width]);
                }
                else
                {
                    texture.SetPixel(x, y, Color.white);
                }
            }
        }

        var data = texture.EncodeToJPG(90);
        UnityEngine.Object.DestroyImmediate(texture);

        File.WriteAllBytes(file_path, data);
    }

    static Texture2D Texture2DFromFilePath(string file_path)
    {
        Texture2D texture;
        var fileData = System.IO.File.ReadAllBytes(file_path);
        texture = new Texture2D(2, 2, TextureFormat.RGB24, false); //Lets use 2,2 image to initialize the LoadImage method.
        texture.LoadImage(fileData);
        return texture;
    }

    [Conditional("UNITY_IOS")]
    [Conditional("UNITY_ANDROID")]
    void PickPhotoOnDevice(PhotoPickerTypes type)
    {
        MfPrime31.PickPhotoAndResize(type, this.MaxPhotoSize, this.UploadPhoto, () =>
        {
            this.CloseSet();
            this.OnUploadFailure.SafeInvoke();
        }, this.CropToSquare);
    }

    [Conditional("UNITY_EDITOR")]
    void PickPhotoOnEditor()
    {

    }

    void ResizeImage(string file_path)
    {
        if (String.IsNullOrEmpty(file_path) || !File.Exists(file_path))
        {
            return;
        }

        //Get the size of the photo to see if operation is needed
        Texture2D texture = null;
        var imageSize = GetImageSize(file_path);

        //On some devices, we cannot get the width and heigh from the gallery image A77
        if (imageSize.x <= 0 || imageSize.y <= 0)
        {
            texture = Texture2DFromFilePath(file_path);
            imageSize.x = texture.width;
            imageSize.y = texture.height;
        }

        var xRatio = MaxPhotoSize.x / imageSize.x;
        var yRatio = MaxPhotoSize.y / imageSize.y;

        var ratio = Mathf.Min(xRatio, yRatio);
        if (ratio >= 1)
        {
            if (texture != null)
            {
                UnityEngine.Object.DestroyImmediate(texture);
            }
            return;
        }

        //&& texture == null means that we don't have the size of the image yet on some devices,
        //  lets use the Texture2D data to get the texture but this solution increase a lot the memory usage.
        if (texture == null)
        {
            texture = Texture2DFromFilePath(file_path);
        }

        TextureScale.Bilinear(texture, (int)(texture.width * ratio), (int)(texture.height * ratio));
        var data = texture.EncodeToJPG(90);
        UnityEngine.Object.DestroyImmediate(texture);

        File.WriteAllBytes(file_path, data);
    }

    [Conditional("UNITY_EDITOR")]
    void TakePhotoOnEditor()
    {
        this.CloseSet();

        this.Manager.OpenSet<WarningPopup>(set =>
        {
            set.Ok("Currently not supported for this platform.");
        });
    }

    void UploadPhoto(string photoLocalPath)
    {
        if (this.CropToSquare)
        {
            MakeImageSquare(photoLocalPath);
        }

        this.Loading = LoadingPopup.Create();
        CoroutineRunner.StartCoroutine("PhotoOptionsPopup.UploadPhotoRoutine", this.UploadPhotoRoutine(photoLocalPath));
    }

    IEnumerator UploadPhotoRoutine(string photoLocalPath)
    {
        if (!String.IsNullOrEmpty(GameData.GamePropertyData.S3PhotoKey) && !String.IsNullOrEmpty(GameData.GamePropertyData.S3PhotoSecret) && !String.IsNullOrEmpty(GameData.GamePropertyData.S3PhotoBucket))
        {
            var s3 = new AmazonS3Client(
                GameData.GamePropertyData.S3PhotoKey,
                GameData.GamePropertyData.S3PhotoSecret,
                RegionEndpoint.USEast1);
            using (var mfS3 = new MfAmazonS3(s3, GameData.GamePropertyData.S3PhotoBucket))
            {
                //Set up the path of the photo on the server.
                var serverKey = GameData.GamePropertyData.S3PhotoPrefix ?? string.Empty;                
                serverKey += "Live/";
                serverKey += Player.Profile.PlayerId;
                var ex = Path.GetExtension(photoLocalPath);
                if (!string.IsNullOrEmpty(ex))
                {
                    serverKey += ex;
                }

                var stream = new FileStream(photoLocalPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                mfS3.UploadFile(stream, serverKey, response =>
                {
                    MfApp.Inst.PerformActionOnMainThread(() =>
                    {
                        this.Loading.Close();
                        this.Loading = null;

                        String url;
                        if(!String.IsNullOrEmpty(GameData.GamePropertyData.CloudFrontPhotoBaseURL))
                        {
                            url = GameData.GamePropertyData.CloudFrontPhotoBaseURL + "/" + serverKey + "?versionId=" + response.VersionId;
                        }
                        else
                        {
                            url = mfS3.GenerateURL(serverKey, response.VersionId);
                        }
                        
                        this.OnPhotoUpload.SafeInvoke(url);
                        this.CloseSet();
                    });
                }, () =>
                {
                    MfApp.Inst.PerformActionOnMainThread(() =>
                    {
                        this.Loading.Close();
                        this.Loading = null;

                        this.OnUploadFailure.SafeInvoke();
                        this.CloseSet();

                        this.Manager.OpenSet<WarningPopup>(set =>
                        {
                            set.Ok("Failed to upload photo.");
                        });
                    });
                });
            }
        }
        else
        {
            this.Loading.Close();
            this.Loading = null;

            this.OnUploadFailure.SafeInvoke();
            this.CloseSet();

            this.Manager.OpenSet<WarningPopup>(set =>
            {
                set.Ok("Cannot upload photos at this time.");
            });
        }

        yield break;
    }
}

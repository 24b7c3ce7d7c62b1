/*
 * Canvas-based ad panel that shows an ad's image, title and description, fades the group with
 * DOTween, and resizes the image block to the texture's aspect ratio. Purchase filtering works as
 * in the HOTween handler. HandleCustomAd also takes a "#" url that names no package and loads it
 * as a menu by name.
 */
using System;
using com.belvaro;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AdScriptHandlerUI : MonoBehaviour {
	
    public float FadeInTime = 0.3f;
    public float FadeOutTime = 0.3f;
    
    public CanvasGroup     adGroup;
    public RawImage        adImage;
    public TextMeshProUGUI title;
    public TextMeshProUGUI description;
    
    public Texture2D defaultBackground;
    public ScreenHelper menu;
    
    public RectTransform rectTransform;
    private Vector2 _baseSize;
    
    void Awake() {
        if( rectTransform == null )
            rectTransform = gameObject.GetComponent<RectTransform>();
        // The size is measured once, before any ad has resized the block, so every fit starts from
        // the same base and resizes never compound.
        _baseSize = rectTransform.rect.size;
    }

    public void ShowAd( AdData ad ) {
        if( ad.image == null)
            ad.image = defaultBackground;
        adImage.texture = ad.image;
        FitTextureToAdBlock();
        title.text = ad.title;
        description.text = ad.description;
        adGroup.DOFade( 1.0f, FadeInTime );
    }
    
    public void HideAd() {
        adGroup.DOFade( 0.0f, FadeOutTime );
    }
    
    PackageNames ParsePackage( string s ) {
        try {
            // Enum.Parse also accepts numeric text, so a url such as "#1" parses by value instead
            // of falling to None.
            return ( PackageNames )Enum.Parse( typeof( PackageNames ), s, true );
        } catch {
            return PackageNames.None;
        }
    }
    
    public void FilterAds(AdData ad) {
        if (ad.url.StartsWith("#")) {
            PackageNames pkg = ParsePackage( ad.url.Substring( 1 ) );
            if( pkg != PackageNames.None ) {
                if ( pkg == PackageNames.MainPackage ) {
                    ad.IsEnabled = !Registration.Instance.IsPurchase( pkg );
                } else {
                    ad.IsEnabled = ( Registration.Instance.IsPurchase( PackageNames.MainPackage ) && !Registration.Instance.IsPurchase( pkg ) );
                }
            }
        }
    }

    public void HandleCustomAd( AdData ad ) {
        if ( ad.url.StartsWith( "#" ) ) {
            PackageNames pkg = ParsePackage( ad.url.Substring( 1 ) );
            // Any "#" url that is not a package name is tried as a menu name. If LoadMenu throws,
            // the exception is logged with the url and not passed on.
            if ( pkg == PackageNames.None ) {
                try {
                    menu.LoadMenu( ad.url.Substring( 1 ) );
                } catch {
                    QualeniaLogger.LogError( String.Format( "Invalid ad url '{0}'", ad.url ) );
                }
            } else if ( pkg == PackageNames.MainPackage ) {
                StoreScreenUI.prevScreen = "ad";
                StoreScreenUI.RecordPrevScreen( pkg, false );
                menu.LoadMenu( "BuyMainPackageScreen" );
            } else {
                StoreScreenUI.prevScreen = "ad";
                StoreScreenUI.RecordPrevScreen( pkg, false );
                BuyExpansionScreenUI.InitPackage = pkg;
                menu.LoadMenu( "BuyExpansionScreenUI" );
            }
        }
    }

    void FitTextureToAdBlock() {
        var aspectRatio = ( float )adImage.texture.width / ( float )adImage.texture.height;
        if ( aspectRatio > 1.0f ) {
            // A wide texture keeps the width and shrinks the height. With a 400×300 base and an
            // 800×400 texture (ratio 2), the target height is 200, so sizeDelta becomes (0, -100).
            rectTransform.sizeDelta = new Vector2(0.0f, _baseSize.x / aspectRatio - _baseSize.y);
        } else {
            // A ratio of 1 or less keeps the height instead. A 300×600 texture (ratio 0.5) on the
            // same 400×300 base gives a width of 150 and a sizeDelta of (-250, 0).
            rectTransform.sizeDelta = new Vector2(_baseSize.y * aspectRatio - _baseSize.x, 0.0f);
        }
    }
}

/*
 * Drives a single ad button: it fades the button in and out with HOTween, decides from purchase
 * state whether each ad should be shown, and sends a click on a package ad to the matching store
 * screen. Ad urls that begin with "#" name a package, and FilterAds and HandleCustomAd both parse
 * that name through ParsePackage.
 */
using System;
using Holoville.HOTween;
using UnityEngine;

public class AdScriptHandler : MonoBehaviour {
    public StartMenuScreen menu;
    public float FadeInTime = 0.3f;
    public float FadeOutTime = 0.3f;
    public GuiImage adButton;

    public void ShowAd( AdData ad ) {
        adButton.texture = ad.image;
        // HOTween finds the button's GuiColor property by name and animates it from its current
        // value to opaque white over FadeInTime.
        HOTween.To( adButton, FadeInTime, "GuiColor", Color.white );
    }

    public void HideAd() {
        HOTween.To( adButton, FadeOutTime, "GuiColor", Color.clear );
    }

    PackageNames ParsePackage( string s ) {
        try {
            // The match ignores case, and any failure to parse returns None, so callers treat the
            // url as naming no package.
            return ( PackageNames )Enum.Parse( typeof( PackageNames ), s, true );
        } catch {
            return PackageNames.None;
        }
    }

    public void FilterAds( AdData ad ) {
        if ( ad.url.StartsWith( "#" ) ) {
            PackageNames pkg = ParsePackage( ad.url.Substring( 1 ) );
            if ( pkg != PackageNames.None ) {
                // The main package ad is offered until it is bought. An expansion ad is offered
                // only once the main package is owned and that expansion is not. Urls that name no
                // package keep their IsEnabled value.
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
            if ( pkg != PackageNames.None ) {
                if ( pkg == PackageNames.MainPackage ) {
                    StoreScreenUI.prevScreen = "ad";
                    StoreScreenUI.RecordPrevScreen( pkg, false );
                    menu.LoadMenu( "BuyMainPackageScreen" );
                } else {
                    StoreScreenUI.prevScreen = "ad";
                    StoreScreenUI.RecordPrevScreen( pkg, false );
                    // This is set before LoadMenu so the expansion screen can open on this
                    // package.
                    BuyExpansionScreenUI.InitPackage = pkg;
                    menu.LoadMenu( "BuyExpansionScreenUI" );
                }
            }
        }
    }
}

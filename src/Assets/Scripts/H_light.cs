/*
 * Keeps a fixed pool of seven point lights for brief flashes. Awake must run first: it takes the
 * Light on the scene object "H_light" as slot 0 and clones it into the other slots. PutLight
 * claims a slot, and Update fades lit slots until they go dark and frees them; a LightAge of zero
 * means the slot is free.
 */
using UnityEngine;

public class H_light : MonoBehaviour
{
    public  static Color colorCanonFire = new Color( 1.00f, 0.64f, 0.34f, 1f );
    public  static Color colorMeteorFire = new Color( 0.90f, 0.40f, 0.00f, 1f );
    public  static Color colorMinesExplosion = new Color( 0.80f, 0.10f, 0.00f, 1f );
    public  static Color colorGunFire = colorCanonFire;
    public  static Color colorSparks = new Color( 0.66f, 0.66f, 1.00f, 1f );
    public  static Color colorTornado = colorSparks;
    public  static Color colorBarrelExplosion = ( Color.red + Color.yellow ) * 0.5f;

    private const   int LIGHT_COUNT = 7;

    private static  Light[] PointLight = new Light[ LIGHT_COUNT ];
    private static  float[] LightAge   = new float[ LIGHT_COUNT ];

    public static void PutLight ( Vector3 _position, float _Radius, float _Intens, Color _color ) 
    {
        // Takes the first free slot; if none is free, reuses the busy slot with the smallest age
        // below 100.
        int   candidate = -1;
        float oldLight  = 100;
        for ( int i = 0 ; i < LIGHT_COUNT ; i++ ) 
        {
            if ( LightAge[ i ] == 0f ) 
            {
                candidate = i;
                break;
            }
            else if ( LightAge[ i ] < oldLight ) 
            {
                oldLight  = LightAge[ i ];
                candidate = i;
            }
        }
        PointLight[ candidate ].enabled      = true;
        PointLight[ candidate ].transform.position = _position;
        PointLight[ candidate ].range        = _Radius;
        PointLight[ candidate ].intensity    = _Intens;
        PointLight[ candidate ].color        = _color;
        // Any nonzero age marks the slot busy; Update adds elapsed seconds to this starting value
        // of 1.
        LightAge[ candidate ] = 1f;
    }

    void Awake () 
    {
        PointLight[ 0 ] = GameObject.Find( "H_light" ).GetComponent< Light >();
        PointLight[ 0 ].intensity  = 0f;
        LightAge[ 0 ]              = 0f;
        for ( int i = 1 ; i < LIGHT_COUNT ; i++ ) 
        {
            // Clones copy slot 0's settings and start disabled with age 0, so PutLight sees them
            // as free.
            PointLight[ i ] = Instantiate( PointLight[ 0 ] );
            LightAge[ i ]   = 0;
            PointLight[ i ].enabled = false;
        }
    }
    
    void Update ()
    {
        for ( int i = 0 ; i < LIGHT_COUNT ; i++ ) 
        {
            if ( LightAge[ i ] != 0f ) 
            {
                float intens = PointLight[ i ].intensity;
                if ( intens != 0 ) 
                {
                    // Moves the intensity toward 0; once it lands exactly on 0 the slot is freed
                    // and disabled, so the next PutLight can take it.
                    H_math.Fade( ref intens, 0f, 15f, false );
                    LightAge[ i ] += Time.deltaTime;
                    if ( intens == 0 ) 
                    {
                        LightAge[ i ] = 0;
                        PointLight[ i ].enabled = false;
                    }
                    PointLight[ i ].intensity = intens;
                }
            }
        }
    }
}

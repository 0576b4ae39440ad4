// The pitch patterns cPitchManager flies its projectiles along: X and Y are offsets from the pitch position, Z runs
// 0 (the pitcher) to 1 (the hit box) and past it. A curve time of 1 is the hit box.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    static class Patterns
    {
        static readonly AnimationCurve Zero = Build.Curve(0, 0, 1.2f, 0);
        static readonly AnimationCurve Straight = Build.Curve(0, 0, 1.2f, 1.2f);

        public static List<cPitchManager.cProjectilePattern> PitchPatterns()
        {
            return new List<cPitchManager.cProjectilePattern>
            {
                // The hit box is left 20% of the pitch beyond: a ball not hit leaves the reticule there and is a strike.
                Pattern(cPitchManager.ePitchPatternType.STANDARD_PITCH, Zero, Build.Curve(0, 0, 0.5f, 0.4f, 1f, 0f, 1.2f, -0.16f), Straight, true),
                Pattern(cPitchManager.ePitchPatternType.ON_FIRE, Zero, Zero, Straight, true),
                Pattern(cPitchManager.ePitchPatternType.BOUNCE_BALL, Zero, Build.Curve(0, 0, 0.5f, -3.85f, 1f, 0f, 1.2f, 0.3f), Straight, false),
                Pattern(cPitchManager.ePitchPatternType.FAST_BALL, Zero, Zero, Straight, false),
                Pattern(cPitchManager.ePitchPatternType.CURVE_BALL, Build.Curve(0, 1.5f, 1f, 0f, 1.2f, -0.3f), Zero, Straight, false),
                Pattern(cPitchManager.ePitchPatternType.DROP_BALL, Zero, Build.Curve(0, 3f, 1f, 0f, 1.2f, -0.6f), Straight, false),
                Pattern(cPitchManager.ePitchPatternType.CORKSCREW_BALL, Build.Curve(0, 0, 0.25f, 0.5f, 0.5f, 0, 0.75f, -0.5f, 1f, 0, 1.2f, 0.2f), Zero, Straight, false, cPitchManager.cProjectilePattern.eProjectileSpin.RIGHT),
                Pattern(cPitchManager.ePitchPatternType.BOUNCE_BALL_EXTREME, Zero, Build.Curve(0, 0, 0.3f, -3.85f, 0.65f, 0f, 0.8f, -3.85f, 1f, 0f, 1.2f, 0.3f), Straight, false),
                Pattern(cPitchManager.ePitchPatternType.ANGLED_FAST_BALL, Build.Curve(0, -1.5f, 1f, 0f, 1.2f, 0.3f), Zero, Straight, false),
                Pattern(cPitchManager.ePitchPatternType.JUMBOTRON_BALL, Zero, Build.Curve(0, 6f, 1f, 0f, 1.2f, -0.6f), Straight, false),
                // After a hit the ball flies back out over the field, untracked.
                Pattern(cPitchManager.ePitchPatternType.STANDARD_HIT, Build.Curve(0, 0, 1f, 2f), Build.Curve(0, 0, 1f, 3f), Build.Curve(0, 1f, 1f, -2f), false),
                Pattern(cPitchManager.ePitchPatternType.HOMERUN, Build.Curve(0, 0, 1.5f, 1f), Build.Curve(0, 0, 1.5f, 12f), Build.Curve(0, 1f, 1.5f, -6f), false),
            };
        }

        /// <summary>The homerun of the last ball of a level: higher and longer.</summary>
        public static cPitchManager.cProjectilePattern LastBallHomerun()
        {
            return Pattern(cPitchManager.ePitchPatternType.HOMERUN, Build.Curve(0, 0, 2f, 0f), Build.Curve(0, 0, 2f, 16f), Build.Curve(0, 1f, 2f, -8f), false);
        }

        /// <summary>A hit bomb, coin or star stays where it was hit for a moment and is gone.</summary>
        public static cPitchManager.cProjectilePattern OneFrameHit()
        {
            AnimationCurve still = Build.Curve(0, 0, 0.02f, 0);
            return Pattern(cPitchManager.ePitchPatternType.NONE, still, still, Build.Curve(0, 1f, 0.02f, 1f), false);
        }

        static cPitchManager.cProjectilePattern Pattern(cPitchManager.ePitchPatternType type, AnimationCurve x, AnimationCurve y, AnimationCurve z,
            bool includeInOnFire, cPitchManager.cProjectilePattern.eProjectileSpin spin = cPitchManager.cProjectilePattern.eProjectileSpin.FORWARD)
        {
            cPitchManager.cProjectilePattern p = new cPitchManager.cProjectilePattern();
            p.m_PitchType = type;
            p.m_PitchCurve_X = x;
            p.m_PitchCurve_Y = y;
            p.m_PitchCurve_Z = z;
            p.m_ProjectileSpinType = spin;
            p.m_bIncludeInOnFire = includeInOnFire;
            return p;
        }
    }
}

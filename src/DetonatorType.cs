using UnityEngine;

//cross has shape of a plus. first cross from top left
//corner will destroy itself, pieces in east, north and
//south directions
public enum DetonatorType
{
    CrossDetonator, StarDetonator, CircleDetonator, ArrowDetonator, 
    MirrorCrossDetonator, MirrorStarDetonator, MirrorCircleDetonator, MirrorArrowDetonator,

    /// <summary>
    /// Stays last so that its value, 8, equals the number of detonator types.
    /// </summary>
    DetonatorTypesCount //should ALWAYS be last
};

using UnityEngine;

/// <summary>
/// The characters of the level files (Resources/Levels). Each cell is two characters: its floor
/// (Field, StartingField or Hole) and then the piece standing on it (Empty for none). The value of
/// each name is its character.
/// </summary>
public enum BoardPieceCharSignature
{
    Field = '.',
    StartingField = 'S',
    Hole = '_',

    Empty = '.',
    Mine = 'M',
    StayAliver = 'A',
    Star = 'K',
    GateLeft = '<',
    GateRight = '>',
    GateUp = '^',
    GateDown = 'v',
    CrossDetonator = 'C',
    StarDetonator = 'X',
    CircleDetonator = 'O',
    ArrowUp = 'U',
    ArrowRight = 'R',
    ArrowDown = 'D',
    ArrowLeft = 'L',
    MirrorCrossDetonator = 'c',
    MirrorStarDetonator = 'x',
    MirrorCircleDetonator = 'o',
    MirrorArrowUp = 'u',
    MirrorArrowRight = 'r',
    MirrorArrowDown = 'd',
    MirrorArrowLeft = 'l'
}

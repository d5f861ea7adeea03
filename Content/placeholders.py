#!/usr/bin/env python3
"""Writes the blank placeholder content: every texture and sound the game loads, as .xnb files.

The art and sound are missing. Each texture is one 64x64 image of mid grey at half opacity, each
sound a tenth of a second of silence. Fonts/Normal4.xnb is not made here: it is built from
Fonts/Normal4.spritefont with the NuGet tool dotnet-mgcb 3.8.3 (see README).
Run from anywhere: python3 Content/placeholders.py
"""
import os
import struct

ROOT = os.path.dirname(os.path.abspath(__file__))

TEXTURES = [
    "Backplate Adds/2p0Title", "Backplate Adds/BlastTitle", "Backplate Adds/DeltaTitle",
    "Backplate Adds/Highlight", "Backplate Adds/PhysicsLabTitle", "Backplate Adds/SmokeFactsTitle",
    "Backplate Adds/ZombiesTitle",
    "Backplates/AboutHD2", "Backplates/Blast Ad", "Backplates/Delta Add", "Backplates/Help Screen",
    "Backplates/Physics Lab Ad", "Backplates/Smoke Facts Ad", "Backplates/Zombies Ad",
    "Cells/CellWall", "Cells/Powerups/Antibiotic", "Cells/SelectHighlight", "Common/WhiteDot",
    "GamePlay/CircleBoundsEdge", "GamePlay/Rice02", "GamePlay/SquareBounds",
    "GamePlay/SquareBoundsCorner", "Gameplay/SquareBoundsHighlights",
    "LoadingBar", "LoadingNotch", "LoadingScreenBackplate", "Slider",
    "Main Menu/About", "Main Menu/AudioOff", "Main Menu/AudioOn", "Main Menu/Buy",
    "Main Menu/calvador", "Main Menu/Growth", "Main Menu/Infection", "Main Menu/Negative",
    "Main Menu/Next", "Main Menu/Numbers/Fail",
]
TEXTURES += ["Main Menu/Numbers/%d" % n for n in range(1, 17)]
TEXTURES += ["Cells/%s/(%d)" % (kind, n)
             for kind in ("Membrane", "Player", "Pos", "Neg", "Virus", "Powerups")
             for n in range(1, 61)]

SOUNDS = ["Music/1", "Music/2", "Music/3", "Music/4"]
SOUNDS += ["Sounds/" + name for name in ("BubblePop", "InverseBubblePop", "LevelPass", "LevelStart",
                                         "Lose", "MENU_FAIL", "MENU_IN", "MENU_MOVE", "PauseGame",
                                         "Static")]


def encoded_int(value):
    out = bytearray()
    while value >= 0x80:
        out.append((value & 0x7F) | 0x80)
        value >>= 7
    out.append(value)
    return bytes(out)


def xnb(reader, data):
    name = reader.encode("utf-8")
    body = (encoded_int(1) + encoded_int(len(name)) + name + struct.pack("<i", 0)
            + encoded_int(0) + encoded_int(1) + data)
    return b"XNBd" + bytes([5, 0]) + struct.pack("<I", 10 + len(body)) + body


def texture(size=64, rgba=(128, 128, 128, 128)):
    pixels = bytes(rgba) * (size * size)
    return xnb("Microsoft.Xna.Framework.Content.Texture2DReader",
               struct.pack("<iIIII", 0, size, size, 1, len(pixels)) + pixels)


def sound(rate=22050, seconds=0.1):
    samples = int(rate * seconds)
    wave_format = struct.pack("<HHIIHH", 1, 1, rate, rate * 2, 2, 16)
    pcm = bytes(samples * 2)
    return xnb("Microsoft.Xna.Framework.Content.SoundEffectReader",
               struct.pack("<I", len(wave_format)) + wave_format + struct.pack("<I", len(pcm)) + pcm
               + struct.pack("<iii", 0, samples, int(seconds * 1000)))


def write(asset, data):
    path = os.path.join(ROOT, asset + ".xnb")
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path, "wb") as f:
        f.write(data)


if __name__ == "__main__":
    for asset in TEXTURES:
        write(asset, texture())
    for asset in SOUNDS:
        write(asset, sound())
    print("%d textures, %d sounds" % (len(TEXTURES), len(SOUNDS)))

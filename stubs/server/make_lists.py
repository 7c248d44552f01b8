#!/usr/bin/env python3
"""Puts the Base64 MD5 of each served file (as the download code computes it) into the download lists.

Run it after changing a served file: python3 stubs/server/make_lists.py [server folder, default: this one].
Layout (URLs under http://127.0.0.1:8431/download/):
  Tarot_AR/          DownloadCenter (check file CheckFile.json; Model, Audio, Language lists) and JsonDownload
                     (Audio/AudioList.json reads "AudioName", DownloadCenter reads "Name"; both share the model list;
                     AssetBunldes/Windows_* is the same for JsonDownload run as the Windows editor, the one platform
                     where it reads its cache through file:// URLs)
  Tarot_AR_test/     DownloadAudio (Audio/MusicList.json) and DownloadModel (AssetBunldes/Android_ModelList.json)
"""
import base64, hashlib, json, sys
from pathlib import Path

def bundle(os):
    return lambda folder, entry: folder / entry["Name"] / (entry["Name"] + "_" + os) / entry["Name"].lower()

LISTS = {  # list -> the file that one of its entries names
    "Tarot_AR/AssetBunldes/Android_ModelList.json": bundle("Android"),
    "Tarot_AR/AssetBunldes/Windows_ModelList.json": bundle("Windows"),
    "Tarot_AR/Audio/AudioList.json": lambda folder, entry: folder / (entry["Name"] + ".mp3"),
    "Tarot_AR/Language/LanguageList.json": lambda folder, entry: folder / (entry["Name"] + ".json"),
    "Tarot_AR_test/AssetBunldes/Android_ModelList.json": bundle("Android"),
    "Tarot_AR_test/Audio/MusicList.json": lambda folder, entry: folder / entry["Name"],
}

def entries(node):
    if isinstance(node, dict) and "MD5" in node:
        yield node
    elif isinstance(node, (dict, list)):
        for child in (node.values() if isinstance(node, dict) else node):
            yield from entries(child)

def dump(node, indent=""):
    if isinstance(node, dict) and "MD5" not in node:
        items = [f'{indent} {json.dumps(k)}: {dump(v, indent + " ")}' for k, v in node.items()]
    elif isinstance(node, list):
        items = [indent + " " + dump(v, indent + " ") for v in node]
    else:
        return json.dumps(node, ensure_ascii=False)
    brackets = "{}" if isinstance(node, dict) else "[]"
    return brackets[0] + "\n" + ",\n".join(items) + "\n" + indent + brackets[1]

root = Path(sys.argv[1] if len(sys.argv) > 1 else Path(__file__).parent) / "download"
for name, file_of in LISTS.items():
    path = root / name
    data = json.loads(path.read_text(encoding="utf-8"))
    for entry in entries(data):
        entry["MD5"] = base64.b64encode(hashlib.md5(file_of(path.parent, entry).read_bytes()).digest()).decode()
    path.write_text(dump(data) + "\n", encoding="utf-8")
    print("updated", path)

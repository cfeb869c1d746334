/*
 * A pixel editor for the texture of the currently selected 3D pattern. A single DrawContext holds
 * the working TextureData, the current color and the color picker, and the pen, flood-fill and
 * eyedropper tools all share it. A grid click goes to the current tool, and the result is rendered
 * again into the Image's sprite. Texture format 0 stores palette indices and format 1 stores
 * packed direct colors, and most handlers branch on that format. SyncToUI loads the selected
 * pattern's texture whenever a new pattern is tracked, and Update repaints the button states every
 * frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Nes3D.Engine3D;
using Nes3D.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UIWidgets;

namespace Nes3D.UI
{
    /// <summary>
    /// All tools are built on one shared DrawContext, so a color set by one tool, such as the
    /// eyedropper, becomes the color the other tools draw with.
    /// </summary>
    public abstract class IDrawTool
    {
        public DrawContext dc;

        public IDrawTool(DrawContext _dc)
        {
            dc = _dc;
        }

        public TextureData tex { get { return dc.tex; } }
        public int color { get { return dc.color; } set { dc.color = value; } }

        public abstract void Do(int x, int y);
    }

    public class PenTool : IDrawTool
    {
        /// <summary>
        /// Side of the square stamp in pixels. Do covers x..x+size-1 by y..y+size-1, so size 2 at
        /// (5,5) sets (5,5), (6,5), (5,6) and (6,6).
        /// </summary>
        public int size;

        public PenTool(DrawContext _ct)
            : base(_ct)
        { }

        public override void Do(int x, int y)
        {
            for(int i=x;i<x+size;i++)
            {
                for(int j=y;j<y+size;j++)
                {
                    tex.SetPixel(i, j, dc.color);
                }
            }
        }
    }

    public class FillTool : IDrawTool
    {
        public FillTool(DrawContext _ct)
            : base(_ct)
        { }

        /// <summary>
        /// Reused across calls and cleared at the start of each fill.
        /// </summary>
        Queue<IntVector2> queue = new Queue<IntVector2>();
        /// <summary>
        /// Four-neighbour offsets, so the fill never crosses a diagonal-only connection.
        /// </summary>
        static readonly IntVector2[] dirs = new IntVector2[]
        {
            new IntVector2( 0,-1),
            new IntVector2(0,1),
            new IntVector2(-1,0),
            new IntVector2(1,0),
        };
        public override void Do(int x, int y)
        {
            int color = tex.GetPixel(x, y);
            // The fill replaces the 4-connected region that has the clicked pixel's color. Without
            // this check, recolored pixels would still match the target and the loop would never
            // end.
            if (dc.color == color) return;

            // Each pixel is recolored as it is queued, so it stops matching the target and is
            // never queued twice.
            tex.SetPixel(x, y, dc.color);
            queue.Clear();
            queue.Enqueue(new IntVector2(x, y));

            while(queue.Count>0)
            {
                var p = queue.Dequeue();
                for(int i=0;i<dirs.Length;i++)
                {
                    var dp = p + dirs[i];
                    // The bounds are checked before reading, so the fill stops at the texture
                    // edges.
                    if (dp.x >= 0 && dp.x < tex.w && dp.y >= 0 && dp.y < tex.h && tex.GetPixel(dp.x, dp.y) == color)
                    {
                        tex.SetPixel(dp.x, dp.y, dc.color);
                        queue.Enqueue(dp);
                    }
                }
            }
        }
    }

    public class ColorPickerTool : IDrawTool
    {
        public ColorPickerTool(DrawContext _ct) :base (_ct)
        {}

        public override void Do(int x, int y)
        {
            color = tex.GetPixel(x, y);
            // Format 0 pixels are palette indices, so they are resolved through the pattern
            // palette; format 1 pixels are unpacked directly.
            dc.picker.Color32 = dc.texFormat == 0 ? TexEditorController.GetRealColor(color) : TextureData.Int2Color(color);
        }
    }

    public class DrawContext
    {
        public TextureData tex;
        public int color;
        public ColorPicker picker;
        public int texFormat { get { return (int)tex.format; } }
    }

    public class TexEditorController : MonoBehaviour, IScrollHandler
    {
        /// <summary>
        /// Filled in Awake from the size buttons' label text, in the same order as sizeButtons.
        /// </summary>
        int[] penSizes;

        /// <summary>
        /// Bounds for the on-screen size of one texel, used both when fitting a texture and when
        /// zooming.
        /// </summary>
        const int minSize = 2;
        const int maxSize = 64;

        public RectTransform viewPort;
        public RectTransform container;
        public EditorController editor;
        public GridMesh grid;
        public Image img;
        public Button[] sizeButtons;
        public Button[] colorButtons;

        public TextureData texData;
        Texture2D tex;

        public ColorPicker picker;
        public Button selectedColor;
        public Button copyButton;
        public Button pasteButton;
        public Button reverseButton;

        public Dropdown mode;

        DrawContext dc;
        IDrawTool[] drawTools;
        IDrawTool currentTool;

        /// <summary>
        /// Null when no shape is selected; most handlers then do nothing.
        /// </summary>
        static Pattern3D pattern3D { get { return FrameManager.Ins.SelectedShape3D; } }

        /// <summary>
        /// The on-screen size of one texel, set by SyncToUI and changed by scrolling.
        /// </summary>
        float size;
        PenTool penTool;
        FillTool fillTool;
        ColorPickerTool pickerTool;

        void Awake()
        {
            texData = TextureData.CreateBig();

            dc = new DrawContext()
            {
                tex = texData,
                color = 0,
                picker = picker,
            };
            penTool = new PenTool(dc) { size = 1 };
            fillTool = new FillTool(dc);
            pickerTool = new ColorPickerTool(dc);

            drawTools = new IDrawTool[]
            {
                penTool,
                fillTool,
                pickerTool,
            };

            currentTool = drawTools[0];

            picker.gameObject.SetActive(false);

            penSizes = new int[sizeButtons.Length];
            for(int i=0;i<penSizes.Length;i++)
            {
                // Convert.ToInt32 throws if a button label is not an integer.
                penSizes[i] = Convert.ToInt32(sizeButtons[i].GetComponentInChildren<Text>().text);
            }

            // The handlers are added through a helper method so each lambda captures its own copy
            // of i; a for-loop variable captured directly would be shared by all the lambdas.
            for (int i = 0; i < sizeButtons.Length; i++)
            {
                AddSizeHandler(i);
            }

            for (int i = 0; i < colorButtons.Length; i++)
            {
                AddColorHandler(i);
            }
        }

        /// <summary>
        /// Static, so the copy buffer is shared by every editor instance and survives switching
        /// patterns.
        /// </summary>
        private static readonly TextureData cacheTex = TextureData.CreateBig();

        void Start()
        {
            FrameManager.Ins.onNewPatternTracked += SyncToUI;
        }

        /// <summary>
        /// Listeners live only while the component is enabled, so a disabled editor ignores grid
        /// clicks and picker changes.
        /// </summary>
        void OnEnable()
        {
            picker.OnChange.AddListener(OnPickerChanged);
            grid.OnClick += OnGridClick;
        }

        void OnDisable()
        {
            picker.OnChange.RemoveListener(OnPickerChanged);
            grid.OnClick -= OnGridClick;
        }

        void AddSizeHandler(int i)
        {
            sizeButtons[i].onClick.AddListener(() => OnSizeClick(i));
        }

        void AddColorHandler(int i)
        {
            colorButtons[i].onClick.AddListener(() => OnColorClick(i));
        }

        void OnPickerChanged(Color32 c)
        {
            // Only direct-color mode takes its drawing color from the picker; in indexed mode the
            // color is an index chosen through the color buttons.
            if(dc.texFormat == 1)
            {
                dc.color = TextureData.Color2Int(c);
            }
        }

        void OnSizeClick(int index)
        {
            penTool.size = penSizes[index];
            DrawGrid();
        }

        /// <summary>
        /// In format 0 the button index itself is the color. In format 1 the palette color is
        /// packed, except that index 0 stays 0, which the reverse logic treats as empty.
        /// </summary>
        void OnColorClick(int index)
        {
            if (dc.texFormat == 0)
            {
                dc.color = index;
                dc.picker.Color32 = GetRealColor(dc.color);
            }
            else
            {
                if (index != 0)
                {
                    dc.color = TextureData.Color2Int(GetRealColor(index));
                }
                else
                {
                    dc.color = 0;
                }
                dc.picker.Color32 = TextureData.Int2Color(dc.color);
            }
        }

        public static Color32 GetRealColor(int index)
        {
            // The palette slot is index + palIndex*4, so palIndex 2 with index 3 reads slot 11.
            // The result is black when no shape is selected.
            return pattern3D == null ? (Color32)Color.black : FrameManager.Ins.OnlineFrame.colorPalette.ToColor(index + pattern3D.shape.palIndex*4);
        }

        public void OnCopyClick()
        {
            cacheTex.CloneFrom(texData);
        }

        public void OnPasteClick()
        {
            // The clipboard is pasted at the origin.
            texData.SetRect(cacheTex, 0, 0);
            DrawTex();
        }

        public void OnRestoreClick()
        {
            if (pattern3D != null)
            {
                texData.CloneFrom(pattern3D.defTex);
                DrawTex();
            }
        }

        public void OnSelectColor()
        {
            if(dc.texFormat == 1)
            {
                // The picker can only be toggled in direct mode and is forced hidden otherwise.
                picker.gameObject.SetActive(!picker.gameObject.activeSelf);
            }
            else
            {
                picker.gameObject.SetActive(false);
            }
        }

        public void OnToolChanged(int index)
        {
            currentTool = drawTools[index];
        }

        public void OnModeChanged(int index)
        {
            if (pattern3D != null)
            {
                // Mode 1 converts the texture to direct colors using the shape's palette and takes
                // the picker's color. Any other mode reloads the default texture, which discards
                // edits, and resets the color to 0.
                if (index == 1)
                {
                    texData.ToDirectFormat(pattern3D.shape.palIndex);
                    dc.color = TextureData.Color2Int(picker.Color32);
                }
                else
                {
                    texData.CloneFrom(pattern3D.defTex);
                    dc.color = 0;
                }
                picker.gameObject.SetActive(false);
                DrawTex();
            }
        }

        /// <summary>
        /// Within the non-zero area of the default texture, each pixel toggles between 0 and the
        /// reference value, packed to a direct color in format 1. Outside that area pixels are
        /// forced to 0. For example, a reference of 2 with a current value of 0 becomes 2 in format
        /// 0.
        /// </summary>
        public void OnReverseClick()
        {
            if (pattern3D != null)
            {
                var refTex = pattern3D.defTex;
                for (int x = 0; x < texData.w; x++)
                {
                    for (int y = 0; y < texData.h; y++)
                    {
                        if (refTex.GetPixel(x, y)!=0)
                        {
                            if (texData.GetPixel(x, y) != 0)
                            {
                                texData.SetPixel(x, y, 0);
                            }
                            else
                            {
                                // set pixel to refTex pixel.
                                if (dc.texFormat == 0)
                                {
                                    texData.SetPixel(x, y, refTex.GetPixel(x, y));
                                }
                                else
                                {
                                    var c = refTex.GetPixel(x, y);
                                    if (c != 0)
                                    {
                                        c = TextureData.Color2Int(GetRealColor(c));
                                    }
                                    else
                                    {
                                        c = 0;
                                    }
                                    texData.SetPixel(x, y, c);
                                }
                            }
                        }
                        else
                        {
                            texData.SetPixel(x, y, 0);
                        }
                    }
                }
                DrawTex();
            }
        }

        void OnGridClick(IntVector2 pos)
        {
            // Grid rows run opposite to texture rows. With h = 16, grid row 0 maps to texture row
            // 15.
            currentTool.Do(pos.x, texData.h - 1 - pos.y);
            DrawTex();
        }

        void DrawTex()
        {
            if(pattern3D != null)
            {
                // Each redraw makes a new texture and sprite, so the previous ones are destroyed.
                if (img.sprite != null && img.sprite.texture == tex)
                    Destroy(img.sprite);
                if (tex != null)
                    Destroy(tex);
                tex = texData.ToTexture(pattern3D.shape.palIndex, 230);
                tex.Apply();

                img.sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0, 0));
            }
        }

        public void SyncToUI()
        {
            if (pattern3D != null)
            {
                texData.CloneFrom(pattern3D.tex);
                dc.color = 0;
                // The texel size is the smaller viewport-to-texture ratio, so the whole texture
                // fits. For a 512x384 viewport and a 32x32 texture the ratios are 16 and 12,
                // giving 12, which is then clamped to 2..64.
                Vector2 ratio = new Vector2(
                    viewPort.rect.width / texData.w,
                    viewPort.rect.height / texData.h);
                size = Mathf.Min(ratio.x, ratio.y);
                size = Mathf.Clamp(size, minSize, maxSize);
                DrawTex();
                DrawGrid();
            }
            else
            {
                img.sprite = null;
            }
        }

        void DrawUI()
        {
            if(pattern3D != null)
            {
                mode.SetValue(dc.texFormat);

                var colors = selectedColor.colors;
                Color c = dc.texFormat == 0 ? GetRealColor(dc.color) : TextureData.Int2Color(dc.color);
                colors.normalColor = c;
                colors.pressedColor = c;
                colors.highlightedColor = c;
                selectedColor.colors = colors;

                for (int i=0;i<colorButtons.Length;i++)
                {
                    colors = colorButtons[i].colors;
                    Color cc = GetRealColor(i);
                    c = cc;
                    colors.normalColor = c;
                    colors.pressedColor = c;
                    colors.highlightedColor = c;
                    colorButtons[i].colors = colors;
                    // A color button whose color exactly matches the selected color is marked by
                    // switching its image type from Sliced to Simple.
                    if (cc == selectedColor.colors.normalColor)
                    {
                        colorButtons[i].image.type = Image.Type.Simple;
                    }
                    else colorButtons[i].image.type = Image.Type.Sliced;

                    // The label uses the inverted button color so it stays readable.
                    colorButtons[i].GetComponentInChildren<Text>().color = new Color(1 - cc.r, 1 - cc.g, 1 - cc.b, 1);
                }

                for (int i = 0; i < sizeButtons.Length; i++)
                {
                    colors = sizeButtons[i].colors;
                    c = (penSizes[i] == penTool.size ? Color.gray : Color.white);
                    colors.normalColor = c;
                    colors.pressedColor = c;
                    colors.highlightedColor = c;
                    sizeButtons[i].colors = colors;
                }

                // Paste is enabled only when CanCopyFrom accepts the clipboard for the current
                // texture.
                pasteButton.interactable = texData.CanCopyFrom(cacheTex);
            }
        }

        void DrawGrid()
        {
            // The container is sized to texture dimensions times texel size, so the grid and image
            // scale together.
            container.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size * texData.h);
            container.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size * texData.w);
            grid.DrawGrid(size);
        }

        public void OnScroll(PointerEventData eventData)
        {
            if (eventData.scrollDelta.y != 0)
            {
                if (eventData.scrollDelta.y > 0)
                {
                    // Each step zooms by 10%: a size of 20 becomes 22 going up, or about 18.18
                    // going down, always clamped to 2..64.
                    size = Mathf.Clamp(size * 1.1f, minSize, maxSize);
                }
                else
                {
                    size = Mathf.Clamp(size / 1.1f, minSize, maxSize);
                }
                DrawTex();
                DrawGrid();
            }
        }

        /// <summary>
        /// Button colors, the mode dropdown and the paste state are refreshed every frame, so they
        /// follow changes made by any handler.
        /// </summary>
        void Update()
        {
            DrawUI();
        }
    }
}

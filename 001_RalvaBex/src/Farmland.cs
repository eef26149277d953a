/*
 * Keeps a 512 by 512 grid of 4-byte voxels that drive terrain shading and farming state. The grid
 * lives in a CPU byte array that mirrors an RGBA32 texture, and the terrain material samples that
 * texture as _Data. Public drawing calls take world-space shapes, convert them to voxel
 * coordinates and split them into rows, then hand every covered voxel to Pixel. Pixel writes a
 * packed transform, a swatch-sampled mask and a progress code, and reports progress changes to the
 * voxel's field. Writes only touch the byte array and set isDirty, and Flush or CheckFarmlandFlush
 * uploads it, while SetGibals must run before Random matrix mode because that mode reads a shared
 * noise texture. The same array is serialized per field voxel and is used to route crop sowing
 * into a grid of crop chunks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[ExecuteInEditMode]
[RequireComponent(typeof(Terrain))]
public class Farmland : MonoBehaviour
{
    /// <summary>
    /// Shared noise texture loaded by SetGlobals. RandomBytes is its raw data, and SampleNoiseMap
    /// indexes it with the same 4-bytes-per-voxel layout as the farmland data.
    /// </summary>
    private static Texture2D RandomMap;
    private static byte[] RandomBytes;

  /// <summary>
  /// Chooses which part of a voxel Pixel writes. DetailTexture copies the swatch mask into the low
  /// five bits of byte 0 and FieldIndex into the low five bits of byte 1. The Progress modes set
  /// the three progress bits of byte 0, and Plow, Cultivate and Barren also replace the tile
  /// texture index. None writes no mask.
  /// </summary>
  public enum DrawMode {
    None = -1,
    DetailTexture = 0,
    FieldIndex = 1,
    ProgressNone = 2,
    ProgressPlow = 3,
    ProgressCultivate = 4,
    ProgressBarren = 5,
    ProgressWater = 6,
    ProgressFertilizer = 7,
    ProgressPesticide = 8,
    ProgressSlurry = 9,
    ProgressManure = 10,
  }
  /// <summary>
  /// Chooses the transform Pixel packs into bytes 1 to 3. None writes none, Noise uses a fresh
  /// random rotation and offset on each call, and Random takes them from the noise map and adds the
  /// voxel position. Local uses the given matrix unchanged and Global adds the voxel position.
  /// Modes at or below Random skip matrix interpolation in the drawing code.
  /// </summary>
  public enum MatrixMode {
    None = -1,
    Noise = 0,
    Random = 1,
    Local = 2,
    Global = 3,
  }

    /// <summary>
    /// Byte 0 holds the detail texture index in bits 0-4 and the progress code in bits 5-7 (mask
    /// 224). Byte 1 holds the field index in bits 0-4, and SetPixelTransform reuses its top two
    /// bits.
    /// </summary>
    private const int BITMASK_DETAILTEXTURE = 31;
    private const int BITMASK_SAVEFLAG = 32;
    private const int BITMASK_FIELDINDEX = 31;
    private const int BITMASK_PROGRESS = 224;

    public const int TILE_TEXTURE_INDEX_PLOWED = 15;
    public const int TILE_TEXTURE_INDEX_CULTIVATED = 19;
    public const int TILE_TEXTURE_INDEX_BARREN = 11;

    /// <summary>
    /// Four bytes per voxel and 0.5 world units per voxel, so 512 voxels span 256 units. DATA_SCALE
    /// is 511/512, about 0.998, and Awake uses it as the _Data texture scale.
    /// </summary>
    public const int DATA_BPP = 4;
    public const float DATA_RESOLUTION = 0.5f;
    public const int DATA_SIZE = 512;
    public const int REDUCED_DATA_SIZE = 511;
    public const float TERRAIN_SIZE = 255.5f;
    public const float DATA_SCALE = (float)REDUCED_DATA_SIZE / DATA_SIZE;

    public const int HEIGHTMAP_SIZE = 512;
    public const int INCREASED_HEIGHTMAP_SIZE = HEIGHTMAP_SIZE + 1;
    private DrawMode activeDataMask;
    /// <summary>
    /// Crop chunks indexed [row M][column N] by SowCrop, where M comes from the z position and N
    /// from x.
    /// </summary>
    public CropChunkList[] CropChunkRows;
    public bool IsWritable = false;
    [System.Serializable]
    public class CropChunkList
    {
        public CropChunk[] Chunks;
    }
    /// <summary>
    /// Holds the voxel data on the GPU. If none is assigned, Awake creates a point-filtered linear
    /// RGBA32 texture so voxels are neither blended nor gamma-converted.
    /// </summary>
    public Texture2D data;
    /// <summary>
    /// Every write to bytes sets this flag. It is cleared when bytes is read from or uploaded to
    /// the texture.
    /// </summary>
    private bool isDirty = true;
    /// <summary>
    /// CPU copy of data, indexed as (x + 512 * y) * 4 + channel. All reads and writes go through
    /// it, and only Flush pushes it to the texture.
    /// </summary>
    private byte[] bytes;
    [HideInInspector]
    public Terrain terrain;
    private Material material;

    private static Dictionary<FarmlandProgress, FarmlandProperty> ProgressToProperty;
    /// <summary>
    /// Maps a new progress state to the field property it raises in Pixel. The three nutrient
    /// treatments all count as Nutrated, and None has no entry.
    /// </summary>
    static Farmland()
    {
        Dictionary<FarmlandProgress,FarmlandProperty> prog = new Dictionary<FarmlandProgress, FarmlandProperty>();
        prog.Add(FarmlandProgress.Plowing, FarmlandProperty.Plowed);
        prog.Add(FarmlandProgress.Cultivating, FarmlandProperty.Cultivated);
        prog.Add(FarmlandProgress.Pesticide, FarmlandProperty.Noninfested);
        prog.Add(FarmlandProgress.Water, FarmlandProperty.Watered);
        prog.Add(FarmlandProgress.Slurry, FarmlandProperty.Nutrated);
        prog.Add(FarmlandProgress.Fertilizer, FarmlandProperty.Nutrated);
        prog.Add(FarmlandProgress.Manure, FarmlandProperty.Nutrated);
        ProgressToProperty = prog;
    }
    /// <summary>
    /// Scratch buffer that Pixel's Random mode reuses, so sampling the noise map does not allocate
    /// per voxel.
    /// </summary>
    private byte[] randomBytes = new byte[4];

    /* Farmland */

    /// <summary>
    /// returns a random 4 byte vector of noise values
    /// </summary>
    public void SampleNoiseMap(int x, int y, ref byte[] result)
    {
        // Masking with 511 keeps the low nine bits, which wraps coordinates into 0..511: x = 515
        // reads column 3 and x = -1 reads column 511. RandomBytes must already be loaded by
        // SetGlobals and must hold at least 512 * 512 * 4 bytes, and result needs room for four
        // bytes.
        int index = ((x & REDUCED_DATA_SIZE) + DATA_SIZE * (y & REDUCED_DATA_SIZE)) * DATA_BPP;
        result[0] = RandomBytes[index];
        result[1] = RandomBytes[index + 1];
        result[2] = RandomBytes[index + 2];
        result[3] = RandomBytes[index + 3];
    }

    /* MonoBehaviour */

    void Awake()
    {
        // Also runs in the editor because of ExecuteInEditMode. The texture must exist before
        // ReadData copies its bytes, and the material then samples that same texture scaled by
        // DATA_SCALE.
        if (!data)
        {
            data = new Texture2D(DATA_SIZE, DATA_SIZE, TextureFormat.RGBA32, false, linear: true);
            data.filterMode = FilterMode.Point;
        }
        ReadData();
        // add some properties
        terrain = GetComponent<Terrain>();
        // These terrain settings are applied on every Awake and replace whatever values were set
        // before.
        terrain.basemapDistance = 6000;
        terrain.heightmapPixelError = 5.0f;

        material = terrain.materialTemplate;
        if (material)
        {
            material.SetTextureScale("_Data", new Vector2(DATA_SCALE, DATA_SCALE));
            material.SetTexture("_Data", data);
        }
    }
    public static void SetGlobals()
    {
        // Must run once before any Random-mode drawing, because Pixel reads the RandomBytes field
        // this fills.
        Shader.SetGlobalInt("_RESOLUTION", Farmland.DATA_SIZE);
        RandomMap = Resources.Load<Texture2D>("RandomMap");
        RandomBytes = RandomMap.GetRawTextureData();
        Debug.Log("Initialized global farmland settings.");
    }
    public bool CheckFarmlandFlush()
    {
        // Uploads only when something changed. The return value tells the caller whether an upload
        // happened.
        if (isDirty) {
            Flush();
            return true;
        }
        return false;
    }
    public int CheckCropChunkFlush(int startingChunkIndex, int maxFlushCount, out int chunkStopIndex)
    {
        // Spends a flush budget across the crop chunks, and each chunk whose CheckFlush returns
        // true costs one. When the budget reaches zero, the method returns 0 and reports the
        // column j where it stopped; otherwise it returns what is left, with a stop index of 0.
        // startingChunkIndex is the first column checked in every row. Example: with a budget of 2
        // and the first three chunks of row 0 all flushing, two are flushed and the method returns
        // 0 with chunkStopIndex 2.
        for (int i = 0; i< CropChunkRows.Length;i++)
        {
            for (int j = startingChunkIndex; j < CropChunkRows[i].Chunks.Length; j++)
            {
                if (maxFlushCount <= 0)
                {
                    chunkStopIndex = j;
                    return 0;
                }
                if (CropChunkRows[i].Chunks[j].CheckFlush())
                {
                    maxFlushCount--;
                }
            }
        }
        chunkStopIndex = 0;
        return maxFlushCount;
    }
    /* Data */
    public byte GetByteRaw(int index)
    {
      return bytes[index];
    }

    public void SetByteRaw(int index, byte value)
    {
      bytes[index] = value;
    }
	public void SetByteRaw(int index, byte value, byte mask)
	{
	  // Replaces only the bits set in mask. Example: old byte 0xA0, value 0xFF and mask 0x1F give
	  // 0xA0 | 0x1F = 0xBF, leaving bits 5-7 untouched.
	  bytes[index] = (byte)((bytes[index] & (~mask)) | (value & mask));
	}
    private int SetPixelRaw(int index, int offset, byte data, byte mask)
    {
        SetByteRaw(index + offset, data, mask);
        isDirty = true;
        return 1;
    }
    /// <summary>
    /// Packs a 2D transform, taken from the x/z parts of m, into the voxel. Two bits of scale level
    /// go in the top of byte 1, six bits of rotation are split across bytes 2 and 3, and five bits
    /// each of x and z offset go in the low bits of bytes 2 and 3. Byte 0 and the field index in
    /// byte 1 are kept.
    /// </summary>
    private void SetPixelTransform(int offset, Matrix4x4 m)
    {
        // trs matrix
        float a = m.m00, b = m.m02, tx = m.m03;
        float tz = m.m23;

        // transform gradient (4x smooth)
        float ss = Mathf.Log(Mathf.Sqrt(a*a + b*b)) / Mathf.Log(2.0f); // log2 scale

        // The scale level comes from log2 of the length of the first column's x/z part, stepped to
        // 0..3. Scale 1 gives ss = 0 and sy = 0, scale 0.25 gives ss = -2 and sy = 2, and anything
        // below about 0.18 gives 3.
        int sy;
        if (ss < -2.5f) {
            sy = 3;
        }
        else if (ss < -1.5f) {
            sy = 2;
        }
        else if (ss < -0.5f) {
            sy = 1;
        }
        else {
            sy = 0;
        }

        // transform rotation (32x smooth)
        float arg = Mathf.Atan2(b, a) / Mathf.PI; // transform scale
        if (arg < 0) arg += 2; // transform scale mod 2
        // arg is the angle in half-turns, shifted into [0, 2), so sx lands in 0..63. For example,
        // b = a gives arg 0.25 and sx = round(7.5) = 8.
        int sx = Mathf.RoundToInt(arg * 32.0f - 0.5f);

        // transform displacement (32x smooth)
        int tix = Mathf.RoundToInt(tx * 32.0f - 0.5f);
        // Offsets are in 1/32 steps, and only their low five bits are kept below, so the stored
        // offset wraps every whole unit. For example, tx = 1.25 gives tix = round(39.5) = 40,
        // which is stored as 8.
        int tiz = Mathf.RoundToInt(tz * 32.0f - 0.5f);

        // write - uses hardcoded bits
        // sy is the y section being drawn (Section_0_25, Section_0_5, Section_1_0, Section_2_0)
        // sx is the sub-section of that section (0,1,2,3, 0,1,2,3, ...)
        // tix and tiz are both indexes from 0 to 31 inside that subsection where the center of the grass tile is located
        int b0 = (sy << 6) & 0xC0;
        // The low three bits of sx go into the top of b1 and bits 3-5 of sx into the top of b2.
        // For example, sx = 12 (binary 001100) puts 100 in b1 and 001 in b2.
        int b1 = (tix & 0x1F) | ((sx << 5) & 0xE0);
        int b2 = (tiz & 0x1F) | ((sx << 2) & 0xE0);

        bytes[offset + 1] = (byte)((bytes[offset + 1] & 0x3F) | b0); // write upper two bits of bytes[1]
        bytes[offset + 2] = (byte)b1;
        bytes[offset + 3] = (byte)b2;

        isDirty = true;
    }

    private byte GetPixelRaw(int index, int offset)
    {
      return GetByteRaw(index + offset);
    }
    private byte GetPixel(int x, int y, int offset)
    {
      // x and y must lie in 0..511 for the index to address the array.
      int idx = (x + DATA_SIZE * y) * DATA_BPP;
      return GetPixelRaw(idx, offset);
    }
    public void ReadData()
    {
        // Replaces the CPU copy with the texture's current raw data, discarding unflushed writes,
        // and clears isDirty. With no texture, bytes stays as it was.
        if (data)
        {
            bytes = new byte[DATA_BPP * DATA_SIZE * DATA_SIZE];
            bytes = data.GetRawTextureData();
            isDirty = false;
        }
    }
    public void Flush(bool force = false)
    {
        // force uploads even when nothing is marked changed, and Apply sends the texture to the
        // GPU.
        if (isDirty || force)
        {
            data.LoadRawTextureData(bytes);
            data.Apply();
            isDirty = false;
        }
    }
    /// <summary>
    /// Writes one voxel and returns 1, so callers can sum covered voxels. The order matters: first
    /// the transform, then the swatch mask. Last, any progress change is reported to the field
    /// whose index is already stored in byte 1.
    /// </summary>
    private int Pixel(int x, int y, RalvaBex.ISwatch swatch, DrawMode dMode, MatrixMode mMode, Matrix4x4 m)
    {
        Matrix4x4 noise = Matrix4x4.identity;
        switch (mMode)
        {
        case MatrixMode.Noise:
            // random rotation and offset
            float angle = Random.Range(-Mathf.PI, +Mathf.PI);
            // A new random angle and offset are drawn on every call, so the same voxel gets
            // different values each time it is painted.
            Vector2 rot = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
            noise.m00 = rot.x;
            noise.m02 = rot.y;
            noise.m03 = Random.value;
            noise.m20 = -rot.y;
            noise.m22 = +rot.x;
            noise.m23 = Random.value;
            break;
        case MatrixMode.Random:
            // random rotation and offset
            SampleNoiseMap(x,y,ref randomBytes);
            // Bytes 0 and 1, centred on 127.5, give a direction, and bytes 2 and 3 scaled to 0..1
            // give the offset. A given voxel therefore gets the same values every time.
            rot = new Vector2(randomBytes[0] - 127.5f, randomBytes[1] - 127.5f).normalized;
            noise.m00 = rot[0];
            noise.m02 = rot[1];
            noise.m03 = randomBytes[2] / 255.0f;
            noise.m20 = -rot[1];
            noise.m22 = +rot[0];
            noise.m23 = randomBytes[3] / 255.0f;
            break;
        }
        
        // apply noise trs
        if (mMode == MatrixMode.Noise || mMode == MatrixMode.Random) {
            // The noise is multiplied on the left, so it rotates and shifts the result of m.
            m = noise * m;
        }

        // correct for voxels start at 0.0
        if (mMode == MatrixMode.Global || mMode == MatrixMode.Random) {
            // Adds the voxel position (0.5 units per voxel) through m's x/z rows. Example: voxel
            // (10, 4) with an identity m adds (5, 2) to the translation.
            float mfx, mfy;
            mfx = x * DATA_RESOLUTION;
            mfy = y * DATA_RESOLUTION;
            m.m03 += m.m00*mfx + m.m02*mfy;
            m.m23 += m.m20*mfx + m.m22*mfy;
        }

        // offset of this voxel
        int offset = (x + DATA_SIZE * y) * DATA_BPP;

        // write transform matrix to bytes[1:3] of this voxel
        if (mMode != MatrixMode.None) {
            SetPixelTransform(offset, m);
        }

        // sample progress mask
        byte mask;
        // Gradient swatches are fed the terrain height, or the y of the normal, at this voxel
        // before sampling. x / 512 turns the voxel index into a 0..1 terrain coordinate.
        if (swatch is RalvaBex.SwatchGradient)
        {
            RalvaBex.SwatchGradient g = swatch as RalvaBex.SwatchGradient;
            switch (g.Type)
            {
            case RalvaBex.SwatchGradient.GradientType.Height:
                g.Input = terrain.terrainData.GetInterpolatedHeight(x/512.0f,y/512.0f);
                break;
            case RalvaBex.SwatchGradient.GradientType.Slope:
                g.Input = terrain.terrainData.GetInterpolatedNormal(x/512.0f,y/512.0f).y;
                break;
            }
            mask = (byte) (g.Sample);
        }
        else
        {
            mask = (byte)(swatch.Sample);
        }

        // write data mask
        FarmlandProgress oldProgress = (FarmlandProgress)(GetPixelRaw(offset, 0) >> 5);
        FarmlandProgress newProgress = oldProgress;
        switch (dMode)
        {
        case DrawMode.DetailTexture:
            SetByteRaw(offset + 0, mask, (byte)BITMASK_DETAILTEXTURE);
            break;
        case DrawMode.FieldIndex:
            SetByteRaw(offset + 1, mask, (byte)BITMASK_FIELDINDEX);
            break;
        case DrawMode.ProgressNone:
            SetByteRaw(offset + 0, (byte)0, (byte)BITMASK_PROGRESS);
            newProgress = FarmlandProgress.None;
            break;
        case DrawMode.ProgressPlow:
            // Plow and Cultivate overwrite the whole byte with a progress code and a tile index,
            // e.g. (1 << 5) | 15 = 47. Barren writes 11, which also sets the progress bits to 0.
            SetByteRaw(offset + 0, (byte)((1 << 5) | TILE_TEXTURE_INDEX_PLOWED));
            newProgress = FarmlandProgress.Plowing;
            break;
        case DrawMode.ProgressCultivate:
            SetByteRaw(offset + 0, (byte)((2 << 5) | TILE_TEXTURE_INDEX_CULTIVATED));
            newProgress  = FarmlandProgress.Cultivating;
            break;
        case DrawMode.ProgressBarren:
            SetByteRaw(offset + 0, (byte)TILE_TEXTURE_INDEX_BARREN);
            newProgress  = FarmlandProgress.None;
            break;
        case DrawMode.ProgressWater:
            // The treatment modes change only the progress bits and keep the detail texture index.
            SetByteRaw(offset + 0, (byte)(4 << 5), (byte)BITMASK_PROGRESS);
            newProgress  = FarmlandProgress.Water;
            break;
        case DrawMode.ProgressFertilizer:
            SetByteRaw(offset + 0, (byte)(6 << 5), (byte)BITMASK_PROGRESS);
            newProgress  = FarmlandProgress.Fertilizer;
            break;
        case DrawMode.ProgressSlurry:
            SetByteRaw(offset + 0, (byte)(5 << 5), (byte)BITMASK_PROGRESS);
            newProgress  = FarmlandProgress.Slurry;
            break;
        case DrawMode.ProgressManure:
            SetByteRaw(offset + 0, (byte)(7 << 5), (byte)BITMASK_PROGRESS);
            newProgress  = FarmlandProgress.Manure;
            break;
        case DrawMode.ProgressPesticide:
            SetByteRaw(offset + 0, (byte)(3 << 5), (byte)BITMASK_PROGRESS);
            newProgress  = FarmlandProgress.Pesticide;
            break;
        }

        // Only a change to a non-None state raises a field property, so repainting the same
        // progress over a voxel does not count again.
        if (newProgress != oldProgress && newProgress != FarmlandProgress.None && SingleSceneSingleton<FarmlandManager>.Exists)
        {
            int fieldIndex = GetByteRaw(offset + 1) & 31;
            if (this.FarmlandManager.FarmFields.Count >= fieldIndex) {
                FarmField field = this.FarmlandManager.GetFieldWithFieldIndex(fieldIndex);
                if (field != null && ProgressToProperty.ContainsKey(newProgress)){
                    field.Increase(ProgressToProperty[newProgress]);
                }
            }
        }
        isDirty = true;

        return 1;
    }
    /// <summary>
    /// Draws integer columns from ceil(x0) to floor(x1) and skips columns outside 0..511; e.g. x0 =
    /// 2.3 and x1 = 5.8 draw columns 3, 4 and 5. The ends are swapped together with their matrices
    /// so the row runs left to right. In Local and Global modes each voxel gets m0 and m1 blended
    /// by its position t along the row; otherwise m0 is used as is.
    /// </summary>
    private int PixelRow(float x0, float x1, int y, RalvaBex.ISwatch swatch, DrawMode dMode, MatrixMode mMode, Matrix4x4 m0, Matrix4x4 m1)
    {
        int count = 0;
        if (x1 < x0) {
            GenericUtils.Swap(ref x0, ref x1);
            GenericUtils.Swap(ref m0, ref m1);
        }

        for (int x = Mathf.CeilToInt(x0); x <= Mathf.FloorToInt(x1); x++) {
            if (x < 0 || x >= DATA_SIZE) continue;

            float t = (x - x0) / (x1 - x0);
            count += Pixel(x, y, swatch, dMode, mMode, mMode <= MatrixMode.Random ? m0 : Matrix4x4Utils.Lerp(m0, m1, t));
        }
        return count;
    }
    /// <summary>
    /// Fills a triangle whose p1 and p2 share a y value by walking rows from the apex p0 toward
    /// that flat edge, upward or downward depending on which side p1 lies. Each row spans the edges
    /// p0-p1 and p0-p2 at fraction t. In Local and Global modes the matrices are blended along the
    /// same edges.
    /// </summary>
    private int FlatTriangle(Vector2 p0, Vector2 p1, Vector2 p2, RalvaBex.ISwatch swatch, DrawMode dMode, MatrixMode mMode, Matrix4x4 m0, Matrix4x4 m1, Matrix4x4 m2)
    {
        int count = 0;
        if (p0.y < p1.y) {
            for (int y = Mathf.CeilToInt(p0.y); y <= Mathf.FloorToInt(p1.y); y++) {
                if (y < 0 || y >= DATA_SIZE) continue;

                float t = (y - p0.y) / (p1.y - p0.y);
                if (mMode <= MatrixMode.Random) {
                    count += PixelRow(Mathf.Lerp(p0.x, p1.x, t), Mathf.Lerp(p0.x, p2.x, t), y, swatch, dMode, mMode, m0, m0);
                }
                else {
                    count += PixelRow(Mathf.Lerp(p0.x, p1.x, t), Mathf.Lerp(p0.x, p2.x, t), y, swatch, dMode, mMode, Matrix4x4Utils.Lerp(m0, m1, t), Matrix4x4Utils.Lerp(m0, m2, t));
                }
            }
        }
        else {
            for (int y = Mathf.FloorToInt(p0.y); y >= Mathf.CeilToInt(p1.y); y--) {
                if (y < 0 || y >= DATA_SIZE) continue;

                float t = (y - p0.y) / (p1.y - p0.y);
                if (mMode <= MatrixMode.Random) {
                    count += PixelRow(Mathf.Lerp(p0.x, p1.x, t), Mathf.Lerp(p0.x, p2.x, t), y, swatch, dMode, mMode, m0, m0);
                }
                else {
                    count += PixelRow(Mathf.Lerp(p0.x, p1.x, t), Mathf.Lerp(p0.x, p2.x, t), y, swatch, dMode, mMode, Matrix4x4Utils.Lerp(m0, m1, t), Matrix4x4Utils.Lerp(m0, m2, t));
                }
            }
        }
        return count;
    }
    /// <summary>
    /// Sorts the corners by y with three swaps, keeping each matrix with its corner, then cuts the
    /// triangle at p1's height. p3 is the point on the long edge p0-p2 at that height, which gives
    /// an upper half with apex p0 and a lower half with apex p2. Example: y values 0, 4 and 10 give
    /// t = 0.4, so p3 lies 40% of the way from p0 to p2.
    /// </summary>
    private int Triangle(Vector2 p0, Vector2 p1, Vector2 p2, RalvaBex.ISwatch swatch, DrawMode dMode, MatrixMode mMode, Matrix4x4 m0, Matrix4x4 m1, Matrix4x4 m2)
    {
        int count = 0;
        if (p0.y > p1.y) {
            GenericUtils.Swap(ref p0, ref p1);
            GenericUtils.Swap(ref m0, ref m1);
        }
        if (p1.y > p2.y) {
            GenericUtils.Swap(ref p1, ref p2);
            GenericUtils.Swap(ref m1, ref m2);
        }
        if (p0.y > p1.y) {
            GenericUtils.Swap(ref p0, ref p1);
            GenericUtils.Swap(ref m0, ref m1);
        }

        float t = (p1.y - p0.y) / (p2.y - p0.y);
        Vector2 p3 = Vector2.LerpUnclamped(p0, p2, t);
        Matrix4x4 m3 = mMode <= MatrixMode.Random ? m0 : Matrix4x4Utils.Lerp(m0, m2, t);

        count += FlatTriangle(p0, p1, p3, swatch, dMode, mMode, m0, m1, m3);
        count += FlatTriangle(p2, p1, p3, swatch, dMode, mMode, m2, m1, m3);
        return count;
    }
    /// <summary>
    /// Each row within the radius covers a half-width of sqrt(r² - dy²). For example, radius 3 and
    /// a row 2 away from the centre span ±2.24 around center.x. The same matrix is used across the
    /// whole disc.
    /// </summary>
    private int Disc(Vector2 center, float radius, RalvaBex.ISwatch swatch, DrawMode dMode, MatrixMode mMode, Matrix4x4 m0)
    {
        int count = 0;
        for (int y = Mathf.CeilToInt(center.y - radius); y <= Mathf.FloorToInt(center.y + radius); y++) {
            if (y < 0 || y >= DATA_SIZE) continue;

            float dy = y - center.y;
            float dx = Mathf.Sqrt(radius*radius - dy*dy);
            count += PixelRow(center.x - dx, center.x + dx, y, swatch, dMode, mMode, m0, m0);
        }
        return count;
    }
    /// <summary>
    /// Visits all 512 × 512 voxels, so it returns 262144.
    /// </summary>
    private int Fill(RalvaBex.ISwatch swatch, DrawMode dMode, MatrixMode mMode, Matrix4x4 m0)
    {
        int count = 0;
        for (int y = 0; y < DATA_SIZE; y++) {
            for (int x = 0; x < DATA_SIZE; x++) {
                count += Pixel(x, y, swatch, dMode, mMode, m0);
            }
        }
        return count;
    }
    /// <summary>
    /// Rows from ceil(min.y) to floor(max.y) are clipped to the grid and drawn through PixelRow
    /// over min.x..max.x.
    /// </summary>
    private int FillRect(Vector2 min, Vector2 max, RalvaBex.ISwatch swatch, DrawMode dMode, MatrixMode mMode, Matrix4x4 m0)
    {
        int count = 0;
        for (int y = Mathf.CeilToInt(min.y); y <= Mathf.FloorToInt(max.y); y++) {
            if (y < 0 || y >= DATA_SIZE) continue;

            for (int x = 0; x < DATA_SIZE; x++) {
                count += PixelRow(min.x, max.x, y, swatch, dMode, mMode, m0, m0);
            }
        }
        return count;
    }
    /// <summary>
    /// Copies bytes 2 and 3, which hold the packed offsets and rotation bits, from the first row
    /// into the last row and from the first column into the last column, so both edges hold
    /// matching values.
    /// </summary>
    private void FixBorders()
    {
        for (int i = 0; i < DATA_SIZE; i++) {
            int near0 = (i) * DATA_BPP;
            // REDUCED_DATA_SIZE * DATA_SIZE is the first pixel of the last row.
            int near511 = (i + REDUCED_DATA_SIZE * DATA_SIZE) * DATA_BPP;
            int far0 = (i * DATA_SIZE) * DATA_BPP;
            int far511 = (i * DATA_SIZE + REDUCED_DATA_SIZE) * DATA_BPP;

            for (int j = 2; j < 4; j++) {
                SetByteRaw(near511 + j, GetByteRaw(near0 + j));
                SetByteRaw(far511 + j, GetByteRaw(far0 + j));
            }
        }
    }
    /// <summary>
    /// Converts world-space corners into voxel coordinates: first into the terrain's local space,
    /// then x and z are divided by 0.5, so a local x of 10 becomes voxel 20. Right-multiplying each
    /// matrix by the terrain's local-to-world matrix lets a matrix that expects world positions
    /// take the terrain-local positions Pixel feeds it.
    /// </summary>
    public int TriangleGlobal(Vector3 p0, Vector3 p1, Vector3 p2,  RalvaBex.ISwatch swatch, DrawMode dMode, MatrixMode mMode, Matrix4x4 m0, Matrix4x4 m1, Matrix4x4 m2)
    {
        p0 = transform.worldToLocalMatrix.MultiplyPoint3x4(p0);
        p1 = transform.worldToLocalMatrix.MultiplyPoint3x4(p1);
        p2 = transform.worldToLocalMatrix.MultiplyPoint3x4(p2);
        m0 *= transform.localToWorldMatrix;
        m1 *= transform.localToWorldMatrix;
        m2 *= transform.localToWorldMatrix;
        Vector2 pp0 = new Vector2(p0.x, p0.z) / DATA_RESOLUTION;
        Vector2 pp1 = new Vector2(p1.x, p1.z) / DATA_RESOLUTION;
        Vector2 pp2 = new Vector2(p2.x, p2.z) / DATA_RESOLUTION;
        return Triangle(pp0, pp1, pp2, swatch, dMode, mMode, m0, m1, m2);
    }
    /// <summary>
    /// The radius is divided by 0.5 as well, so 1.5 units becomes 3 voxels.
    /// </summary>
    public int DiscGlobal(Vector3 center, float radius, RalvaBex.ISwatch swatch, DrawMode dMode, MatrixMode mMode, Matrix4x4 m0)
    {
        center = transform.worldToLocalMatrix.MultiplyPoint3x4(center);
        m0 *= transform.localToWorldMatrix;
        Vector2 c = new Vector2(center.x, center.z) / DATA_RESOLUTION;
        radius /= DATA_RESOLUTION;
        return Disc(c, radius, swatch, dMode, mMode, m0);
    }
    public int FillGlobal(RalvaBex.ISwatch swatch, DrawMode dMode, MatrixMode mMode, Matrix4x4 m0)
    {
        m0 *= transform.localToWorldMatrix;
        return Fill(swatch, dMode, mMode, m0);
    }
    /// <summary>
    /// min and max are world-space corners, and only their x and z are used after the conversion.
    /// </summary>
    public int FillRectGlobal(Vector3 min, Vector3 max, RalvaBex.ISwatch swatch, DrawMode dMode, MatrixMode mMode, Matrix4x4 m0)
    {
        min = transform.worldToLocalMatrix.MultiplyPoint3x4(min);
        max = transform.worldToLocalMatrix.MultiplyPoint3x4(max);
        m0 *= transform.localToWorldMatrix;
        Vector2 pmin = new Vector2(min.x, min.z) / DATA_RESOLUTION;
        Vector2 pmax = new Vector2(max.x, max.z) / DATA_RESOLUTION;
        return FillRect(pmin, pmax, swatch, dMode, mMode, m0);
    }

    /// <summary>
    /// Takes a terrain-local position, clamps it to the grid and returns the low five bits of byte
    /// 1. The counting and save methods treat 0 there as a voxel outside any field.
    /// </summary>
    public int GetFieldIndex(Vector3 localPosition)
    {
        int x = Mathf.Clamp((int)(localPosition.x / DATA_RESOLUTION), 0, REDUCED_DATA_SIZE);
        int y = Mathf.Clamp((int)(localPosition.z / DATA_RESOLUTION), 0, REDUCED_DATA_SIZE);
        int idx = (x + DATA_SIZE * y) * DATA_BPP;
        return GetPixelRaw(idx, 1) & BITMASK_FIELDINDEX;
    }

    /// <summary>
    /// Divides by TERRAIN_SIZE, 255.5, to get the 0..1 coordinates that terrain sampling takes.
    /// </summary>
    public float GetHeight(Vector3 localPosition)
    {
        return terrain.terrainData.GetInterpolatedHeight(localPosition.x / TERRAIN_SIZE, localPosition.z / TERRAIN_SIZE);
    }
    /// <summary>
    /// The result is the number of records the Save methods write. Each record takes
    /// ByteArrayIntConverter.DataLenght index bytes plus 7 terrain bytes in SavePixelsToByteArray,
    /// or plus 4 in SaveRGBAPixelsToByteArray.
    /// </summary>
    public int CaculateAmountOfFieldPixels()
    {
        int counter = 0;
        for (int z = 0; z < DATA_SIZE; z++)
        {
            for(int x = 0; x < DATA_SIZE; x++)
            {
                if ((GetPixel(x, z, 1) & BITMASK_FIELDINDEX) != 0)
                {
                    counter++;
                }
            }
        }
        return counter;
    }
    /// <summary>
    /// Reads two streams at once: ids at indexByteArrayIndex and voxel bytes at
    /// terrainByteArrayIndex, both advanced by ref. Records must come in the same z-then-x order
    /// that SavePixelsToByteArray writes, because the id stream only advances when the next id
    /// equals farmLandIndex + 512 * z + x. A matched voxel that is not in a field in the current
    /// data skips its 7 bytes. This voxel's byte 1, the field index, is not restored, so the fields
    /// must already be in place.
    /// </summary>
    public void LoadByteArrayToPixels(byte[] saveData, ref int indexByteArrayIndex, ref int terrainByteArrayIndex, int farmLandIndex)
    {
        int localIndex = 0;
        int offset     = 0;
        int readindex  = 0;
        for (int z = 0; z < DATA_SIZE; z++)
        {
            for (int x = 0; x < DATA_SIZE; x++)
            {
                localIndex = (farmLandIndex)    + (DATA_SIZE * z) + x;
                
                readindex  = ByteArrayIntConverter.BytesToInt(saveData, indexByteArrayIndex);

                if (localIndex == readindex)
                {
                    indexByteArrayIndex = indexByteArrayIndex + ByteArrayIntConverter.DataLenght;
                    if ((GetPixel(x, z, 1) & BITMASK_FIELDINDEX) != 0) 
                    {
                        offset =( DATA_SIZE * z) + x;
                        offset *= 4;

                        Buffer.BlockCopy(saveData, terrainByteArrayIndex, bytes, offset, 1);    //loads 1 byte
                        terrainByteArrayIndex = terrainByteArrayIndex + 1;

                        // The six bytes land in bytes 2 and 3 of this voxel and all four bytes of
                        // the next one, clamped at the end of the array.
                        Buffer.BlockCopy(saveData, terrainByteArrayIndex, bytes, offset + 2, Math.Min(6, bytes.Length - offset - 2));    //loads 6 byte
                        terrainByteArrayIndex = terrainByteArrayIndex + 6;
                    }
                    else
                    {
                        terrainByteArrayIndex = terrainByteArrayIndex + 7;
                    }
                }
            }
        }
        isDirty = true;
    }
    /// <summary>
    /// Writes one record per field voxel, in z-then-x order. The id farmLandIndex + 512 * z + x
    /// goes into the index stream, and byte 0 plus six bytes from offset + 2 go into the terrain
    /// stream. saveData must have room for every record; CaculateAmountOfFieldPixels gives the
    /// count.
    /// </summary>
    public void SavePixelsToByteArray(byte[] saveData, ref int indexByteArrayIndex, ref int terrainByteArrayIndex, int farmLandIndex)
    {
        int localIndex;

        for (int z = 0; z < DATA_SIZE; z++)
        {
            for (int x = 0; x < DATA_SIZE; x++)
            {
                if ((GetPixel(x, z, 1) & BITMASK_FIELDINDEX) != 0)
                {
                    localIndex = (farmLandIndex)   + (DATA_SIZE * z + x);
                    ByteArrayIntConverter.IntToBytes(localIndex, saveData, indexByteArrayIndex);
                    indexByteArrayIndex = indexByteArrayIndex + ByteArrayIntConverter.DataLenght;

                    int offset = (DATA_SIZE * z + x) * 4;  // Offset in the xyz byte data
                    Buffer.BlockCopy(bytes, offset, saveData, terrainByteArrayIndex, 1);    //saves 1 byte
                    terrainByteArrayIndex = terrainByteArrayIndex + 1;

                    // The copy spans 6 bytes from offset+2, mirroring the load. On the last pixel
                    // only the bytes left in the buffer are copied.
                    Buffer.BlockCopy(bytes, offset+2, saveData, terrainByteArrayIndex, Math.Min(6, bytes.Length - offset - 2));    //saves 6 byte
                    terrainByteArrayIndex = terrainByteArrayIndex + 6;
                }
            }
        }
    }
    /// <summary>
    /// Uses the same id matching as LoadByteArrayToPixels, but with 4-byte records that restore the
    /// whole voxel, field index included.
    /// </summary>
    public void LoadByteArrayToRGBAPixels(byte[] saveData, ref int indexByteArrayIndex, ref int terrainByteArrayIndex, int farmLandIndex)
    {
        int localIndex = 0;
        int offset = 0;
        int readindex = 0;
        for (int z = 0; z < DATA_SIZE; z++)
        {
            for (int x = 0; x < DATA_SIZE; x++)
            {
                localIndex = (farmLandIndex) + (DATA_SIZE * z) + x;

                //Getting the index from the array
                readindex  = ByteArrayIntConverter.BytesToInt(saveData, indexByteArrayIndex);
                if (localIndex == readindex)
                {
                    indexByteArrayIndex = indexByteArrayIndex + ByteArrayIntConverter.DataLenght;
                    if ((GetPixel(x, z, 1) & BITMASK_FIELDINDEX) != 0)
                    {
                        offset =  (DATA_SIZE * z + x)*4;

                        Buffer.BlockCopy(saveData, terrainByteArrayIndex, bytes, offset, 4);    //loads 4 bytes
                        terrainByteArrayIndex = terrainByteArrayIndex + 4;
                    }
                    else
                    {
                        terrainByteArrayIndex = terrainByteArrayIndex + 4;
                    }
                }
            }
        }
        isDirty = true;
    }
    public void SaveRGBAPixelsToByteArray(byte[] saveData, ref int indexByteArrayIndex, ref int terrainByteArrayIndex, int farmLandIndex)
    {
        int localIndex;

        // Returns without writing if no data was read, which leaves both stream positions
        // unchanged.
        if (this.bytes == null || this.bytes.Length == 0)
        {
            return;
        }

        for (int z = 0; z < DATA_SIZE; z++)
        {
            for (int x = 0; x < DATA_SIZE; x++)
            {
                if ((GetPixel(x, z, 1) & BITMASK_FIELDINDEX) != 0)
                {
                    localIndex = (farmLandIndex) + (DATA_SIZE * z + x);
                    ByteArrayIntConverter.IntToBytes(localIndex, saveData, indexByteArrayIndex);
                    indexByteArrayIndex = indexByteArrayIndex + ByteArrayIntConverter.DataLenght;

                    int offset = (DATA_SIZE * z + x) * 4;  // Offset in the xyz byte data
                    Buffer.BlockCopy(bytes, offset, saveData, terrainByteArrayIndex, 4);    //saves 4 bytes
                    terrainByteArrayIndex= terrainByteArrayIndex + 4;
                }
            }
        }
    }
    public void SaveTerrainDataToAsset(string path)
    {
        // Only logs an error; nothing is written to path.
        Debug.LogError("Not in Unity Editor environment. Can't save data to asset.");
    }

    /* in-game access  */
    FarmlandManager FarmlandManager{get{return FarmlandManager.Instance;}}
    /// <summary>
    /// Picks a crop chunk from the terrain-local position. The terrain is split into CropChunks ×
    /// CropChunks squares of TERRAIN_SIZE / CropChunks units, so with 8 chunks (31.94 units each) x
    /// = 100 falls in column 3. A position past the last chunk, or one where no field is found,
    /// sows nothing and returns 0. A timeStamp of int.MinValue means the field's local time is
    /// used. The chunk receives the position with y set to ground height and x, z relative to the
    /// chunk's corner.
    /// </summary>
    public int SowCrop(Vector3 localPosition, FarmField field, FieldCropType cropType, int timeStamp)
    {
        int N = (int)(localPosition.x / (TERRAIN_SIZE / FarmlandManager.CropChunks));
        int M = (int)(localPosition.z / (TERRAIN_SIZE / FarmlandManager.CropChunks));
        if(N >= FarmlandManager.CropChunks || M >= FarmlandManager.CropChunks)
        {
            return 0;
        }
        if(field == null)
        {
            field = FarmlandManager.Instance.GetFieldWithFieldIndex(this.GetFieldIndex(localPosition));
        }
        if(field == null)
        {
            return 0;
        }
        if(timeStamp == int.MinValue)
        {
            timeStamp = (int)field.fieldData.localTime;
        }
        float terrainElevation = terrain.terrainData.GetInterpolatedHeight(localPosition.x / TERRAIN_SIZE, localPosition.z / TERRAIN_SIZE);
        localPosition.y = terrainElevation;
        localPosition.x %= (TERRAIN_SIZE / FarmlandManager.CropChunks);
        localPosition.z %= (TERRAIN_SIZE / FarmlandManager.CropChunks);
        return this.CropChunkRows[M].Chunks[N].SowCrop(localPosition, field, cropType, timeStamp);
    }
}

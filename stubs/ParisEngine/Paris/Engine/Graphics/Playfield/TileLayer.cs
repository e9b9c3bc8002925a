// Engine stand-in: TileLayer, a grid of tiles in a playfield; the collision layer is one of them.
using Microsoft.Xna.Framework;
using Paris.Engine.Physic;

namespace Paris.Engine.Graphics.Playfield
{
	/// <summary>
	/// A grid of Width by Height tiles of TileScale pixels, its top left corner at the origin of
	/// the world. TileMap is indexed [row][column].
	/// </summary>
	public class TileLayer : Layer
	{
		/// <summary>
		/// How SnapRectToTile moves the edges of a zone onto the tile grid: Horizontal the left
		/// and right edges, Vertical the top and bottom, Zone all four, each outward.
		/// </summary>
		public enum SnapMode
		{
			None,
			Horizontal,
			Vertical,
			Zone,
		}

		/// <summary>
		/// The tile size of layers made without one, and the grid SnapRectToTile uses.
		/// </summary>
		public const int DefaultTileScale = 16;

		public int Width { get; private set; }

		public int Height { get; private set; }

		public int TileScale { get; private set; }

		public Tile[][] TileMap { get; private set; }

		/// <summary>
		/// Width and Height, in tiles.
		/// </summary>
		public Vector2 Size
		{
			get { return new Vector2(Width, Height); }
		}

		/// <summary>
		/// The size of one tile, in pixels.
		/// </summary>
		public Vector2 TileSize
		{
			get { return new Vector2(TileScale, TileScale); }
		}

		public TileLayer(int width, int height, int tileScale)
		{
			Width = width;
			Height = height;
			TileScale = tileScale;
			TileMap = new Tile[height][];
			for (int y = 0; y < height; y++)
			{
				TileMap[y] = new Tile[width];
			}
		}

		/// <summary>
		/// The kinds of playfield a tile of this id is; none in a layer that is only drawn.
		/// </summary>
		protected virtual PlayfieldMask GetTileMask(int id)
		{
			return PlayfieldMask.None;
		}

		public bool IsInside(int column, int row)
		{
			return column >= 0 && row >= 0 && column < Width && row < Height;
		}

		/// <summary>
		/// The tile that holds a point, as column and row, the point taken relative to offset.
		/// With clamp set the result stays inside the layer.
		/// </summary>
		public Vector2 ConvertCoordToTile(Vector2 coord, Vector2 offset, bool clamp)
		{
			Vector2 tile = new Vector2(
				(float)global::System.Math.Floor((coord.X - offset.X) / TileScale),
				(float)global::System.Math.Floor((coord.Y - offset.Y) / TileScale));
			if (clamp)
			{
				tile.X = MathHelper.Clamp(tile.X, 0, global::System.Math.Max(Width - 1, 0));
				tile.Y = MathHelper.Clamp(tile.Y, 0, global::System.Math.Max(Height - 1, 0));
			}
			return tile;
		}

		/// <summary>
		/// The top left corner of a tile, or its centre with center set, plus offset.
		/// </summary>
		public Vector2 ConvertTileToCoord(Vector2 tile, Vector2 offset, bool center)
		{
			Vector2 coord = tile * TileScale + offset;
			if (center)
			{
				coord += TileSize / 2;
			}
			return coord;
		}

		/// <summary>
		/// Gives every tile under a world rectangle the id, and the kinds of playfield of that id.
		/// </summary>
		public void SetTilesId(Rectangle rect, int id)
		{
			Rectangle tiles = GetTilesUnder(rect);
			PlayfieldMask mask = GetTileMask(id);
			for (int y = tiles.Top; y < tiles.Bottom; y++)
			{
				for (int x = tiles.Left; x < tiles.Right; x++)
				{
					TileMap[y][x] = new Tile(id, mask);
				}
			}
		}

		/// <summary>
		/// Whether any tile under a world rectangle is of one of the kinds.
		/// </summary>
		public bool HasCollidableTileOfType(PlayfieldMask mask, Rectangle rect)
		{
			Rectangle tiles = GetTilesUnder(rect);
			for (int y = tiles.Top; y < tiles.Bottom; y++)
			{
				for (int x = tiles.Left; x < tiles.Right; x++)
				{
					if (TileMap[y][x].CollidableWithTile(mask))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// The columns and rows of the tiles a world rectangle covers, cut to the layer.
		/// </summary>
		public Rectangle GetTilesUnder(Rectangle rect)
		{
			if (rect.Width <= 0 || rect.Height <= 0 || TileScale <= 0)
			{
				return Rectangle.Empty;
			}
			int left = global::System.Math.Max(FloorDiv(rect.Left, TileScale), 0);
			int top = global::System.Math.Max(FloorDiv(rect.Top, TileScale), 0);
			int right = global::System.Math.Min(FloorDiv(rect.Right - 1, TileScale) + 1, Width);
			int bottom = global::System.Math.Min(FloorDiv(rect.Bottom - 1, TileScale) + 1, Height);
			if (right <= left || bottom <= top)
			{
				return Rectangle.Empty;
			}
			return new Rectangle(left, top, right - left, bottom - top);
		}

		/// <summary>
		/// The world rectangle of a tile.
		/// </summary>
		public Rectangle GetTileRect(int column, int row)
		{
			return new Rectangle(column * TileScale, row * TileScale, TileScale, TileScale);
		}

		/// <summary>
		/// Casts the ray against the tiles of this layer alone: true, and the point where it
		/// stops, on a hit; false, and the end of the ray, otherwise.
		/// </summary>
		public bool RayCast(RayCastInfo ray, out Vector2 hitPosition)
		{
			float distance;
			if (RayCast(ray, out hitPosition, out distance))
			{
				return true;
			}
			hitPosition = ray.End;
			return false;
		}

		/// <summary>
		/// Walks the tiles the ray crosses, cell by cell, and stops on the first tile of its
		/// TileMask entered in a direction its TestMask tests. A one-way tile stops it only when
		/// entered from above, and never with IgnoreFallThru set. The tile the ray starts in is
		/// not tested. Distance is the fraction of the ray travelled.
		/// </summary>
		internal bool RayCast(RayCastInfo ray, out Vector2 hitPosition, out float distance)
		{
			hitPosition = ray.End;
			distance = 1f;
			Vector2 delta = ray.End - ray.Start;
			if (delta == Vector2.Zero || TileScale <= 0 || ray.TileMask == PlayfieldMask.None)
			{
				return false;
			}
			int x = (int)global::System.Math.Floor(ray.Start.X / TileScale);
			int y = (int)global::System.Math.Floor(ray.Start.Y / TileScale);
			int stepX = global::System.Math.Sign(delta.X);
			int stepY = global::System.Math.Sign(delta.Y);
			float tMaxX = stepX != 0 ? ((stepX > 0 ? x + 1 : x) * TileScale - ray.Start.X) / delta.X : float.PositiveInfinity;
			float tMaxY = stepY != 0 ? ((stepY > 0 ? y + 1 : y) * TileScale - ray.Start.Y) / delta.Y : float.PositiveInfinity;
			float tDeltaX = stepX != 0 ? TileScale / global::System.Math.Abs(delta.X) : float.PositiveInfinity;
			float tDeltaY = stepY != 0 ? TileScale / global::System.Math.Abs(delta.Y) : float.PositiveInfinity;
			while (true)
			{
				float t;
				bool sideFace;
				if (tMaxX < tMaxY)
				{
					t = tMaxX;
					x += stepX;
					tMaxX += tDeltaX;
					sideFace = true;
				}
				else
				{
					t = tMaxY;
					y += stepY;
					tMaxY += tDeltaY;
					sideFace = false;
				}
				if (t > 1f)
				{
					return false;
				}
				if (IsInside(x, y) && ray.Stops(TileMap[y][x].Mask, sideFace, delta))
				{
					distance = t;
					hitPosition = ray.Start + delta * t;
					return true;
				}
			}
		}

		/// <summary>
		/// A zone relative to position, with all its edges moved outward onto the tile grid.
		/// </summary>
		public static Rectangle SnapRectToTile(Vector3 position, Rectangle rect)
		{
			return SnapRectToTile(position, rect, SnapMode.Zone, SnapMode.Zone);
		}

		/// <summary>
		/// A zone relative to position, with the edges each mode names moved outward onto the
		/// tile grid, still relative to position.
		/// </summary>
		public static Rectangle SnapRectToTile(Vector3 position, Rectangle rect, SnapMode first, SnapMode second)
		{
			int px = (int)position.X;
			int py = (int)position.Y;
			int left = rect.Left + px;
			int top = rect.Top + py;
			int right = rect.Right + px;
			int bottom = rect.Bottom + py;
			int scale = DefaultTileScale;
			if (first == SnapMode.Horizontal || first == SnapMode.Zone || second == SnapMode.Horizontal || second == SnapMode.Zone)
			{
				left = FloorDiv(left, scale) * scale;
				right = -FloorDiv(-right, scale) * scale;
			}
			if (first == SnapMode.Vertical || first == SnapMode.Zone || second == SnapMode.Vertical || second == SnapMode.Zone)
			{
				top = FloorDiv(top, scale) * scale;
				bottom = -FloorDiv(-bottom, scale) * scale;
			}
			return new Rectangle(left - px, top - py, right - left, bottom - top);
		}

		private static int FloorDiv(int value, int divisor)
		{
			return (int)global::System.Math.Floor((double)value / divisor);
		}
	}
}

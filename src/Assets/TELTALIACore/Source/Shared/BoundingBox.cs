/*
 * Axis-aligned rectangle stored as an origin plus a size, with y increasing upward: Bottom and Lly
 * are y, and Top and Ury are y + height. The edge and corner properties are computed on every
 * read, so changing Width or Height moves Right/Urx or Top/Ury. Because it is a struct, Inset and
 * NewHeight return changed copies and leave the original as it was.
 */
namespace TELTALIA
{
    public struct BoundingBox
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public float Llx
        {
            get
            {
                return x;
            }
        }
        public float Lly
        {
            get
            {
                return y;
            }
        }
        /// <summary>
        /// Upper-right x; e.g. x = 10, width = 5 gives 15.
        /// </summary>
        public float Urx
        {
            get
            {
                return x + width;
            }
        }
        public float Ury
        {
            get
            {
                return y + height;
            }
        }

        public float Left
        {
            get
            {
                return x;
            }
        }
        public float Right
        {
            get
            {
                return x + width;
            }
        }
        public float Top
        {
            get
            {
                return y + height;
            }
        }
        public float Bottom
        {
            get
            {
                return y;
            }
        }

        public float X
        {
            get
            {
                return x;
            }

            set
            {
                x = value;
            }
        }

        public float Y
        {
            get
            {
                return y;
            }

            set
            {
                y = value;
            }
        }

        public float Width
        {
            get
            {
                return width;
            }

            set
            {
                width = value;
            }
        }

        public float Height
        {
            get
            {
                return height;
            }

            set
            {
                height = value;
            }
        }

        public BoundingBox(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Shrinks every side by f: (0,0,10,10).Inset(2) gives (2,2,6,6). A negative f grows the
        /// box, and f above half the size gives a negative width or height, which is not clamped.
        /// </summary>
        public BoundingBox Inset(float f)
        {
            return new BoundingBox
            {
                x = x + f,
                y = y + f,
                width = width - 2 * f,
                height = height - 2 * f
            };
        }

        /// <summary>
        /// In the initializer the right-hand height is the parameter, which shadows the field. The
        /// origin is kept, so Bottom stays and only Top moves.
        /// </summary>
        public BoundingBox NewHeight(float height)
        {
            return new BoundingBox
            {
                x = x,
                y = y,
                width = width,
                height = height
            };
        }
    }
}

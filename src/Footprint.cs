using UnityEngine;

namespace SYLALIA.Buildings
{
    /// <summary>
    /// The grid cells an object stands on. The plane's collider gives the world area; the cell mask
    /// (Width by Height, row by row along z) says which of its cells are taken. Rotate turns the mask
    /// a quarter turn with the object, so the cells stay under the mesh.
    /// </summary>
    public class Footprint : MonoBehaviour
    {
        public MeshCollider footprintPlaneMeshCollider;

        [Tooltip("Cells along x.")]
        [SerializeField]
        private int width = 1;

        [Tooltip("Cells along z.")]
        [SerializeField]
        private int height = 1;

        [Tooltip("Width * Height entries, row by row along z; true where the object takes the cell. Empty means every cell.")]
        [SerializeField]
        private bool[] occupiedCells = new bool[0];

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }

        /// <summary>
        /// Whether the cell at (x, z), counted from the footprint's minimum corner, is taken.
        /// </summary>
        public bool IsCellOccupied(int x, int z)
        {
            if (x < 0 || z < 0 || x >= width || z >= height)
            {
                return false;
            }

            if (occupiedCells == null || occupiedCells.Length != width * height)
            {
                return true;
            }

            return occupiedCells[(z * width) + x];
        }

        /// <summary>
        /// Quarter turn about Y, matching ObjectPlacement.RotateVector3: clockwise maps (x, z) to
        /// (-z, x), anticlockwise to (z, -x). Width and Height swap.
        /// </summary>
        public void Rotate(bool clockwise)
        {
            int newWidth = height;
            int newHeight = width;

            if (occupiedCells != null && occupiedCells.Length == width * height)
            {
                bool[] rotated = new bool[occupiedCells.Length];
                for (int z = 0; z < height; z++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        int newX;
                        int newZ;
                        if (clockwise)
                        {
                            newX = height - 1 - z;
                            newZ = x;
                        }
                        else
                        {
                            newX = z;
                            newZ = width - 1 - x;
                        }

                        rotated[(newZ * newWidth) + newX] = occupiedCells[(z * width) + x];
                    }
                }

                occupiedCells = rotated;
            }

            width = newWidth;
            height = newHeight;
        }
    }
}

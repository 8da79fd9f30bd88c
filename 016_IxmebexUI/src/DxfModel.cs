using System;
using System.Collections.Generic;

namespace Ixmebex.UI
{
	/*!
	 * Our model class. The dxf reader will pass all entities
	 * and other features to the methods in this class. This
	 * class will create a dxf model containing the values.
	 */
	public class DxfModel
	{

		/*
		 * @fn Units Units
		 * The drawing unit used in the document.
		 */
		public Unit Units
        {
			// Unit the drawing uses. Callers pass it on as modelUnits when the geometry is built.
			get { return m_Units; }
			set
            {
				m_Units = value;
			}
		}

		/*
		 * @fn DL_EntityContainer EntityContainer
		 * ! Container that stores all created entities objects */
        public DL_EntityContainer EntityContainer
        {
			get { return m_EntityContainer; }
			set { m_EntityContainer = value; }
		}

		/*
		 * @fn DL_LayerContainer LayerContainer
		 * Container that stores all layer definitions
		 */
        public DL_LayerContainer LayerContainer
        {
			get { return m_LayerContainer; }
			set { m_LayerContainer = value; }
		}

		/*
		 * @fn DL_BlockContainer BlockContainer
		 * Container that stores all Block definitions
		 */
        public DL_BlockContainer BlockContainer
        {
			get { return m_BlockContainer; }
			set { m_BlockContainer = value; }
		}

		/*
		 * @fn DL_Attribute Attributes     !< current attributes]
		 * Attributes hold information about the current attributes in use
		 * that means: the current layer, color, line width and line type.
		 */
        public DL_Attributes Attributes
        {
			get { return m_Attributes; }
			// The value assigned is cloned, so a later change to the caller's object does not
			// touch the current attributes.
			set { m_Attributes = value.Clone(); }
		}
      
        /*
         * @name Dxflib implementation
         * @{
         *
         * Interface implementation for communication with the dxf reader.
         */

        /*!
         * Adds a layer to the layer container.
         *
         * @see DL_Layer
         */
        public void AddLayer(DL_LayerData data)
        {
			// Each layer keeps a clone of the attributes current when it was added.
			// SetFinalAttributes later reads its colour, width and line type.
			data.Attributes = Attributes.Clone();
            LayerContainer.Add(data);
        }

        /*!
         * Adds a block to the block container.
         *
         * @see DL_Block
         */
        public void AddBlock(DL_BlockData data)
        {
			try
			{
				// For newly added Blocks we set the attributes
				// which are current now:
				data.Attributes = Attributes.Clone();
				BlockContainer.Add(data);

				// Blocks that are nested: the outer block is pushed onto the stack so that
				// EndBlock can return to it.
				if (m_CurrentBlock != null)
				{
					m_BlockStack.Push(m_CurrentBlock);
				}
				m_CurrentBlock = data;
			}
			catch (Exception e)
			{
				WindowsEvent.Log( e );
			}
        }

        /*!
         * Ends a block in our data storage
         */
        public void EndBlock()
        {
			try
			{
				// When the stack is empty, the next entities go to the top-level container. An
				// EndBlock with no block open just leaves m_CurrentBlock null.
				if (m_BlockStack.Count > 0)
				{
					m_CurrentBlock = m_BlockStack.Pop();
				}
				else
				{
					m_CurrentBlock = null;
				}
			}
			catch (Exception e)
			{
				WindowsEvent.Log( e );
			}
        }

        /*!
         * Adds an insert. Used for block references.
         *
         * @see DL_InsertData
         */
        public void AddInsert(DL_InsertData data)
        {
			try
			{
				// Block is set after this clone. SetFinalAttributes reads entity.Block to resolve
				// values given by block.
				data.Attributes = Attributes.Clone();
				// The block the insert refers to.
				data.Block = BlockContainer.Find(data.ReferredBlockName);

				// Inside a block definition, entities belong to that block. Otherwise they belong
				// to the model.
				if (m_CurrentBlock != null)
				{
					m_CurrentBlock.EntityContainer.Add(data);
				}
				else
				{
					EntityContainer.Add(data);
				}
				// This runs after the entity is added, and it overwrites the cloned colour, width
				// and line type with the resolved values.
				SetFinalAttributes(data);
			}
			catch (Exception e)
			{
				WindowsEvent.Log( e );
			}
        }

        /*!
         * Adds a point entity.
         *
         * @see DL_PointData
         */
        public void AddPoint(DL_PointData data)
        {
			try
			{
				// Set the attributes which were current when the entity
				// was created:
				data.Attributes = Attributes.Clone();

				if (m_CurrentBlock != null)
				{
					m_CurrentBlock.EntityContainer.Add(data);
				}
				else
				{
					EntityContainer.Add(data);
				}

				SetFinalAttributes(data);
			}
			catch (Exception e)
			{
				WindowsEvent.Log( e );
			}
        }

        /*!
         * Adds a line entity.
         *
         *
         * @see DL_LineData
         */
        public void AddLine(DL_LineData data)
        {
			try
			{
				// Set the attributes which were current when the entity
				// was created:
				data.Attributes = Attributes.Clone();

				if (m_CurrentBlock != null)
				{
					m_CurrentBlock.EntityContainer.Add(data);
				}
				else
				{
					EntityContainer.Add(data);
				}

				SetFinalAttributes(data);
			}
			catch (Exception e)
			{
				WindowsEvent.Log( e );
			}
        }

        /*!
         * Adds an arc entity.
         *
         * @see DL_ArcData
         */
        public void AddArc(DL_ArcData data)
        {
			try
			{
				data.Attributes = Attributes.Clone();

				if (m_CurrentBlock != null)
				{
					m_CurrentBlock.EntityContainer.Add(data);
				}
				else
				{
					EntityContainer.Add(data);
				}

				SetFinalAttributes(data);
			}
			catch (Exception e)
			{
				WindowsEvent.Log( e );
			}
        }

        /*!
         * Adds a circle entity.
         *
         * @see DL_CircleData
         */
        public void AddCircle(DL_CircleData data)
        {
			try
			{
				// Set the attributes which were current when the entity
				// was created:
				data.Attributes = Attributes.Clone();

				if (m_CurrentBlock != null)
				{
					m_CurrentBlock.EntityContainer.Add(data);
				}
				else
				{
					EntityContainer.Add(data);
				}

				SetFinalAttributes(data);
			}
			catch (Exception e)
			{
				WindowsEvent.Log( e );
			}
        }

        /*!
         * Adds an ellipse entity.
         *
         * @see DL_EllipseData
         */
        public void AddEllipse(DL_EllipseData data)
        {
			try
			{
				// Set the attributes which were current when the entity
				// was created:
				data.Attributes = Attributes.Clone();

				if (m_CurrentBlock != null)
				{
					m_CurrentBlock.EntityContainer.Add(data);
				}
				else
				{
					EntityContainer.Add(data);
				}

				SetFinalAttributes(data);
			}
			catch (Exception e)
			{
				WindowsEvent.Log( e );
			}
        }

        /*!
         * Adds a polyline entity.
         *
         * @see DL_PolylineData
         */
        public void AddPolyline(DL_PolylineData data)
        {
			try
			{
				// Set the attributes which were current when the entity
				// was created:
				data.Attributes = Attributes.Clone();

				// set current polyline (vertex now follows)
				m_CurrentPolyLine = data;

				if (m_CurrentBlock != null)
				{
					m_CurrentBlock.EntityContainer.Add(data);
				}
				else
				{
					EntityContainer.Add(data);
				}

				SetFinalAttributes(data);
			}
			catch (Exception e)
			{
				WindowsEvent.Log( e );
			}
        }

        /*!
         * Adds a vertex to the polyline currently being processed.
         *
         * @see DL_VertexData
         */
        public void AddVertex(DL_VertexData data)
        {
			try
			{
				// Any vertex that comes while no polyline is current is dropped without notice.
				if (m_CurrentPolyLine != null)
				{
					m_CurrentPolyLine.Vertices.Add(data);
				}
			}
			catch (Exception e)
			{
				WindowsEvent.Log( e );
			}
        }

        /*!
         * End entity. Nothing to do here.
         */
        public void EndEntity()
        {
        }

        /*!
         * End sequence. This happens, when a polyline ends, from the method's
         * name, that should be anyway "end vertex sequence" or something, since
         * the vertex can be part of polyline or of mesh.
         */
        public void EndSequence()
        {
            // Clearing this stops later vertices from being added to a polyline that has ended.
            m_CurrentPolyLine = null;
        }

        /// <summary>
        /// Adds a text entity.
        /// </summary>
        public void AddText(DL_TextData data)
        {
			try
			{
				data.Attributes = Attributes.Clone();

				if (m_CurrentBlock != null)
				{
					m_CurrentBlock.EntityContainer.Add(data);
				}
				else
				{
					EntityContainer.Add(data);
				}

				SetFinalAttributes(data);
			}
			catch (Exception e)
			{
				WindowsEvent.Log( e );
			}
        }

        /// <summary>
        /// Adds an mtext entity.
        /// </summary>
        public void AddMText(DL_MTextData data)
        {
			try
			{
				data.Attributes = Attributes.Clone();

				if (m_CurrentBlock != null)
				{
					m_CurrentBlock.EntityContainer.Add(data);
				}
				else
				{
					EntityContainer.Add(data);
				}

				SetFinalAttributes(data);
			}
			catch (Exception e)
			{
				WindowsEvent.Log( e );
			}
        }

        /// <summary>
        /// Adds another chunk of an mtext entity.
        /// </summary>
        public void AddMTextChunk(string data)
        {
        }

        /// <summary>
        /// Adds a spline entity.
        /// </summary>
        public void AddSpline(DL_SplineData data)
        {
        }

        public void AddControlPoint(DL_ControlPointData data)
        {

        }

        /// <summary>
        /// Adds a knot entity.
        /// </summary>
        public void AddKnot(DL_KnotData data)
        {

        }

        /// <summary>
        /// This function completes the attributes from the given entity.
        /// It uses the BYLAYER and BYBLOCK statements to find the proper
        /// values for the entity so the values are as they are shown in
        /// the CAD system. Completion is needed for color, width and line type.
        /// </summary>
        public void SetFinalAttributes(DL_Entity entity)
        {
			// The values are resolved from the current attributes, not from entity.Attributes, so
			// those must still match when this is called.
			int width = Attributes.Width;
			string lineType = Attributes.LineType;
			uint color = Attributes.Color;

			// This lookup gives null when the current layer is unknown. Each value given by layer
			// then falls back to its default.
			DL_LayerData currentLayer = LayerContainer.Find(Attributes.Layer);

			// Colour 0 means by block and 256 means by layer. Either one falls back to colour 7
			// when there is nothing to resolve it from. Any other value is kept as it is.
			if (color == 0)
			{
				// By block
				if (entity.Block != null)
				{
					color = entity.Block.Attributes.Color;
				}
				else
				{
					color = 0x07;
				}
			}
			else if (color == 256)
			{
				// By layer
				if (currentLayer != null)
				{
					color = currentLayer.Attributes.Color;
				}
				else
				{
					color = 0x07;
				}
			}

			// By layer
			if (Attributes.Width == -1)
			{
				if (currentLayer != null)
				{
					width = currentLayer.Attributes.Width;
				}
				else
				{
					width = 1;
				}
			}
			// By block
			else if (Attributes.Width == -2)
			{
				if (entity.Block != null)
				{
					width = entity.Block.Attributes.Width;
				}
				else
				{
					width = 1;
				}
			}
			// By Default
			else if (Attributes.Width == -3)
			{
				width = 1;
			}
			else
			{
				width = m_Attributes.Width;
			}

			// A layer or block can itself hold -1, which is then mapped to 1. Other negative codes
			// that are inherited are not changed here.
			if(width == -1)
			{
				width = 1;
			}

			string temp = Attributes.LineType;
			// The keywords are compared without regard to case. When nothing resolves a keyword,
			// CONTINUOUS is used.
			if (string.Compare(temp, "BYLAYER", StringComparison.OrdinalIgnoreCase) == 0)
			{
				if (currentLayer != null)
				{
					lineType = currentLayer.Attributes.LineType;
				}
				else
				{
					lineType = "CONTINUOUS";
				}
			}
			else if (string.Compare(temp, "BYBLOCK", StringComparison.OrdinalIgnoreCase) == 0)
			{
				if (entity.Block != null)
				{
					lineType = entity.Block.Attributes.LineType;
				}
				else
				{
					lineType = "CONTINUOUS";
				}
			}
			else
			{
				lineType = Attributes.LineType;
			}

			entity.Attributes.Color = color;
			entity.Attributes.Width = width;
			entity.Attributes.LineType = lineType;
        }

        /*! Container that stores all created entities objects */
        private DL_EntityContainer m_EntityContainer = new DL_EntityContainer();
        /*! Container that stores all layer definitions */
        private DL_LayerContainer m_LayerContainer = new DL_LayerContainer();
        /*! Container that stores all Block definitions */
        private DL_BlockContainer m_BlockContainer = new DL_BlockContainer();
        /*! Attributes hold information about the current attributes in use
          that means: the current layer, color, line width and line type.
          @see DL_Attribute */
        private DL_Attributes m_Attributes = new DL_Attributes();

        /*! Special polyline attributed (because the polyline itself can get lost 
          when a vertex is read) */
        private DL_PolylineData m_CurrentPolyLine;

        private DL_BlockData m_CurrentBlock;
        private readonly Stack<DL_BlockData> m_BlockStack = new Stack<DL_BlockData>();

		private Unit m_Units;

	}
}

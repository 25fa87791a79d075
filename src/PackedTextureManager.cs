/*
 * Builds one shared sprite atlas when the CLEAR_ALL signal arrives, and exposes the result through
 * the query system. Pack collects every texture whose mapping entry has the pack flag and loads it
 * from the streaming texture pool. It then hands them all to a TexturePacker, sets the done flag
 * and dispatches SPRITES_PACKED. Other code reads entries through the static GetPackedTextureEntry
 * helper. That helper starts a "GetPackedTextureEntry" query, and the resolver registered in Awake
 * answers it by looking the ID up in the packer.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.Query;
using Common.Signal;
using UnityEngine;

namespace Game
{
	public class PackedTextureManager : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private TileSpriteMapping pathMap;

		private TexturePacker packer;

		private bool packingDone;

		protected override void Awake()
		{
			base.Awake();
			Assertion.AssertNotNull( this.pathMap );
			// This resolver reads the packer, which exists only after Pack has run; callers can
			// ask "AreSpritesPacked" first.
			QuerySystem.RegisterResolver( "GetPackedTextureEntry", delegate( IQueryRequest request )
			{
				string spriteId = request.GetParameter( "ID" ) as string;
				return this.packer.GetEntry( spriteId );
			} );
			QuerySystem.RegisterResolver( "AreSpritesPacked", delegate( IQueryRequest request )
			{
				return this.packingDone;
			} );
			base.AddSignalListener( GameSignals.CLEAR_ALL, new Signal.SignalListener( this.Pack ) );
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			QuerySystem.RemoveResolver( "GetPackedTextureEntry" );
			QuerySystem.RemoveResolver( "AreSpritesPacked" );
		}

		/// <summary>
		/// Signal entry point: runs the packing and logs how many seconds it took.
		/// </summary>
		private void Pack( ISignalParameters parameters )
		{
			DateTime start = DateTime.Now;
			this.Pack();
			DateTime end = DateTime.Now;
			Debug.LogFormat( "Packing took {0} seconds.", new object[]
			{
				( end - start ).TotalSeconds
			} );
		}

		public void Pack()
		{
			// Packing happens at most once per component; later CLEAR_ALL signals return here
			// without rebuilding the atlas.
			if ( this.packer != null )
			{
				return;
			}

			this.packer = new TexturePacker();
			var entries = this.pathMap.Entries;

			foreach ( KeyValuePair<string, TexturePathEntry> keyValuePair in entries )
			{
				if ( !keyValuePair.Value.Pack )
				{
					continue;
				}

				string key = keyValuePair.Key;

				Texture2D texture2D = StreamingTexturePool.RequestTexture( key );

				// Textures the pool does not return are skipped, so they get no entry in the
				// atlas.
				if ( texture2D != null )
				{
					this.packer.Add( key, texture2D );
				}
			}

			this.packer.Pack();
			this.packingDone = true;
			// The done flag is set before the signal is dispatched, so listeners that query
			// "AreSpritesPacked" see true.
			GameSignals.SPRITES_PACKED.Dispatch();
			Debug.Log( "Atlas size: {0} x {1}".FormatWith( new object[]
			{
				this.packer.Atlas.width,
				this.packer.Atlas.height
			} ) );
		}

		public static PackedTextureEntry GetPackedTextureEntry( string spriteId )
		{
			IQueryRequest queryRequest = QuerySystem.Start( "GetPackedTextureEntry" );
			// The parameter name "ID" must match the one the resolver registered in Awake reads.
			queryRequest.AddParameter( "ID", spriteId );
			return QuerySystem.Complete<PackedTextureEntry>( queryRequest );
		}
	}
}

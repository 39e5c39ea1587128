SkinnedModel.SkinningDataReader, SkinnedModel
# Placeholder skinning data for Models\surfBoard1 (format: see SkinningDataReader.cs).
# One bone, the root, with an identity bind pose.
bone -1 identity identity
# The clip the surf levels play; they move it to times from 0 to 3.8 seconds.
clip 4 Default Take
key 0 0 identity
key 0 4 identity

"""Stand-in for metacafe.com, read by the Metacafe extension: watch pages (/watch/{id}/{slug}/)
with a <title>, the description meta tag and the flashvars whose percent-encoded mediaData JSON
names the MP4 and highDefinitionMP4 files, or a YouTube embed that the extension hands to the
YouTube extension (so that video is added to YouTube's catalogue); the topic search page (the
Catalog1-Submitter{id}/{slug}/ markers); and the media files."""
import json, re, urllib.parse
from server import site, catalogue, reply, media, matching, by_id

VIDEOS = catalogue('metacafe')
VIDEOS += [
    {'id': '11873401', 'slug': 'juggling_chainsaws', 'title': 'Juggling Chainsaws',
     'description': 'A street artist juggles three chainsaws'},
    {'id': '11873402', 'slug': 'parrot_sings_opera', 'title': 'Parrot Sings Opera',
     'description': 'A grey parrot hits the high notes'},
    {'id': '11873403', 'slug': 'domino_world_record', 'youtube': 'CafeDomino1', 'title': 'Domino World Record',
     'description': 'Half a million dominoes fall'},
]
for _v in VIDEOS:
    if 'youtube' in _v:
        catalogue('youtube').append({'id': _v['youtube'], 'title': _v['title'], 'description': _v['description']})


def find(vid):
    return by_id(VIDEOS, vid)


@site('metacafe.com', 'www.metacafe.com')
def page(req):
    parts = [p for p in req.path.split('/') if p]
    if len(parts) == 2 and parts[0] == 'topics':
        return reply('<html><body><ul class="Catalog">%s</ul></body></html>' % ''.join(
            '<li><a class="Catalog1-Submitter%s/%s/" href="/watch/%s/%s/">%s</a></li>'
            % (v['id'], v['slug'], v['id'], v['slug'], v['title']) for v in matching(VIDEOS, parts[1])))
    m = re.match(r'/media/(\d+)(_hd)?\.mp4$', req.path)
    if m and find(m.group(1)) and 'youtube' not in find(m.group(1)):
        return media('metacafe-' + m.group(1), 'mp4')
    v = find(parts[1]) if len(parts) >= 2 and parts[0] == 'watch' else None
    if not v:
        return None
    if 'youtube' in v:
        player = '<iframe src="http://www.youtube.com/embed/%s" width="640"></iframe>' % v['youtube']
    else:
        data = json.dumps({'MP4': {'mediaURL': 'http://www.metacafe.com/media/%s.mp4' % v['id']},
                           'highDefinitionMP4': {'mediaURL': 'http://www.metacafe.com/media/%s_hd.mp4' % v['id']}})
        flashvars = 'mediaData=%s&amp;title=%s' % (urllib.parse.quote(data.replace('/', '\\/'), safe=''),
                                                  urllib.parse.quote(v['title']))
        player = ('<embed src="http://www.metacafe.com/fplayer.swf" name="flashvars" value="%s" '
                  'type="application/x-shockwave-flash" />' % flashvars)
    return reply('<html><head><title>%s</title>\n<meta name="description" content="%s" /></head>'
                 '<body>%s</body></html>' % (v['title'], v['description'], player))

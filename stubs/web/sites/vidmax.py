"""Stand-in for vidmax.com and video-fishing.com, read by the Vidmax and FishingVideo extensions
(both in Vidmax.cs). Vidmax: video pages (/video/{id}-{slug}) with og:title, description and
og:video (the media file) meta tags, and the search page (<h2><a href="/video/..."> links).
FishingVideo: pages (/{id}/) with og:title and description and either a <source type="video/mp4"
src="..."> or a video held by YouTube (a watch link) or Vimeo (a player iframe), which the
extension hands to that site's extension, so such videos are added to that site's catalogue; the
search page (/?s=..., result links http://video-fishing.com/{id}/); and the media files."""
import html, re
from server import site, catalogue, reply, media, matching

VIDMAX = catalogue('vidmax')
VIDMAX += [
    {'id': '58211', 'slug': 'trampoline-backflip-fail', 'title': 'Trampoline Backflip Fail',
     'description': 'The backflip did not go as planned'},
    {'id': '58212', 'slug': 'motorcycle-wheelie-crash', 'title': 'Motorcycle Wheelie Crash',
     'description': 'A wheelie ends in the hedge'},
]
FISHING = catalogue('fishingvideo')
FISHING += [
    {'id': 'largemouth-bass-topwater', 'title': 'Largemouth Bass Topwater',
     'description': 'Bass strike a popper at sunrise'},
    {'id': 'ice-fishing-walleye', 'title': 'Ice Fishing Walleye', 'description': 'Walleye through the ice'},
    {'id': 'marlin-offshore', 'youtube': 'FishMarlin1', 'title': 'Blue Marlin Offshore',
     'description': 'A marlin jumps behind the boat'},
    {'id': 'fly-casting-trout', 'vimeo': '70040303', 'title': 'Fly Casting Trout',
     'description': 'Dry flies on a mountain stream'},
]
for _v in FISHING:
    for _s in ('youtube', 'vimeo'):
        if _s in _v:
            catalogue(_s).append({'id': _v[_s], 'title': _v['title'], 'description': _v['description']})


def head(v, extra=''):
    return ('<html><head><meta property="og:title" content="%s" />\n<meta name="description" content="%s" />'
            '\n%s</head>' % (html.escape(v['title']), html.escape(v['description']), extra))


@site('vidmax.com', 'www.vidmax.com')
def vidmax(req):
    m = re.match(r'/search/([^/]+)$', req.path)
    if m:
        return reply('<html><body>%s</body></html>' % ''.join(
            '<div class="item"><h2><a href="/video/%s-%s">%s</a></h2></div>' % (v['id'], v['slug'], v['title'])
            for v in matching(VIDMAX, m.group(1))))
    m = re.match(r'/(video|media)/(\d+)(-[\w-]*)?(\.mp4)?$', req.path)
    v = next((v for v in VIDMAX if m and v['id'] == m.group(2)), None)
    if v and m.group(1) == 'media' and m.group(4):
        return media('vidmax-' + v['id'], 'mp4')
    if v and m.group(1) == 'video' and not m.group(4):
        return reply(head(v, '<meta property="og:video" content="http://vidmax.com/media/%s.mp4" />' % v['id'])
                     + '<body></body></html>')


@site('video-fishing.com', 'www.video-fishing.com')
def fishing(req):
    if req.path == '/' and 's' in req.query:
        return reply('<html><body>%s</body></html>' % ''.join(
            '<h2><a href="http://video-fishing.com/%s/">%s</a></h2>' % (v['id'], v['title'])
            for v in matching(FISHING, req.query['s'])))
    m = re.match(r'/media/([\w-]+)\.mp4$', req.path)
    v = next((v for v in FISHING if v['id'] == (m.group(1) if m else req.path.strip('/'))), None)
    if v and m:
        return None if 'youtube' in v or 'vimeo' in v else media('fishingvideo-' + v['id'], 'mp4')
    if not v:
        return None
    if 'youtube' in v:
        player = '<a href="http://www.youtube.com/watch?v=%s">Watch on YouTube</a>' % v['youtube']
    elif 'vimeo' in v:
        player = '<iframe src="//player.vimeo.com/video/%s" width="640"></iframe>' % v['vimeo']
    else:
        player = '<video controls><source type="video/mp4" src="http://video-fishing.com/media/%s.mp4"></video>' % v['id']
    return reply(head(v) + '<body>%s</body></html>' % player)
